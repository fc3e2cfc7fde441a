namespace Dorrelor.Actividades.Client {
    public partial class App {
    }
}
