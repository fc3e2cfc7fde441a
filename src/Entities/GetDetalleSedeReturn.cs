namespace Dorrelor.Actividades.Shared.Entities;

/// <summary>
/// An inventory item of a salón; EventoAgregados is the flag value of the extra it belongs to.
/// </summary>
public class GetDetalleSedeReturn
{
    public int IdDetSede { get; set; }
    public string Articulo { get; set; } = string.Empty;
    public int? EventoAgregados { get; set; }
}
