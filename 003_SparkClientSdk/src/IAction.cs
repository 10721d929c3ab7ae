namespace Spark.Client.Sdk
{
    /// <summary>
    /// An action of the event manager (aux, PTZ, recording, e-mail).
    /// </summary>
    public interface IAction : IResource
    {
    }
}
