/*
 * Callback for ListaMarcaSerieModello: exposes the condominio for recent items and receives
 * selections.
 */
namespace Radiatori
{
    public interface MarcaSerieModelloResult
    {
        Condominio condominio { get; set; }
        void setMarcaSerieModelloResult(MarcaSerieModelloViewModel.ModalitaOperative modalitaOperativa, CodiceDescrizione result);
    }
}
