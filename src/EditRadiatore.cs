namespace Radiatori
{
    /// <summary>
    /// Tabbed radiator editor. Every tab gets the same condominio, appartamento and radiatore
    /// instances, so an edit made in one tab is seen by the others. appartamento is null for the
    /// condominio's default radiator.
    /// </summary>
    public class EditRadiatore : MyTabbedPage
    {
        public EditRadiatore(Condominio condominio, Appartamento appartamento, Radiatore radiatore)
        {
            Title = radiatore.nome;
            Children.Add(new EditRadiatoreDatiPrincipali(condominio, appartamento, radiatore) { Title = "Dati principali" });
            Children.Add(new EditRadiatoreDatiValvola(condominio, appartamento, radiatore) { Title = "Valvola" });
            Children.Add(new EditRadiatoreDatiDetentore(condominio, appartamento, radiatore) { Title = "Detentore" });
            Children.Add(new EditRadiatoreDatiTestaTermostatica(condominio, appartamento, radiatore) { Title = "Testa termostatica" });
            Children.Add(new EditRadiatoreDatiRipartitore(condominio, appartamento, radiatore) { Title = "Ripartitore" });
            Children.Add(new EditRadiatoreDatiFoto(condominio, appartamento, radiatore) { Title = "Foto" });
            Children.Add(new EditRadiatoreDatiNote(condominio, appartamento, radiatore) { Title = "Note" });
        }
    }
}
