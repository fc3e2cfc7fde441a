namespace Dorrelor.Actividades.Shared.Entities;

/// <summary>
/// A sede (Tipo 1) or one of its salones; a salón's Codigo starts with its sede's first letter.
/// </summary>
public class GetSedeReturn
{
    public int IdSede { get; set; }
    public string Nombre { get; set; } = string.Empty;
    public string Codigo { get; set; } = string.Empty;
    public int Tipo { get; set; }
    public byte[]? Fotografia { get; set; }
    public EventoAgregados? EventoAgregados { get; set; }
}
