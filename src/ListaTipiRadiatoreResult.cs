/*
 * Callback receiving the radiator type tapped in ListaTipiRadiatore.
 */
namespace Radiatori
{
    public interface ListaTipiRadiatoreResult
    {
        void setTipoRadiatoreResult(TipoUni10200 result);
    }
}
