/*
 * Entry-point contracts: the application runs a bootstrapper type with the command-line arguments
 * and accepts Autofac modules, and the bootstrapper runs the program.
 */
namespace Mars.inPhoto.Core.Interfaces
{
    public interface IApplication
    {
        bool IsCli { get; set; }
        bool AllowUIwithCli { get; set; }
        void Run<TBootstrapper>(string[] args) where TBootstrapper : IBootstrapper;
        void AddModule(Autofac.Core.IModule module);
    }

    public interface IBootstrapper
    {
        void Run();
    }
}
