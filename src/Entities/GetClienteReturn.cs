/*
 * A client from GET /Cliente, identified by IdCliente. Each name part defaults to an empty string
 * rather than null.
 */
namespace Dorrelor.Actividades.Shared.Entities;

public class GetClienteReturn
{
    public int IdCliente { get; set; }
    public string Nombre { get; set; } = string.Empty;
    public string SegundoNombre { get; set; } = string.Empty;
    public string PrimerApellido { get; set; } = string.Empty;
    public string SegundoApellido { get; set; } = string.Empty;
}
