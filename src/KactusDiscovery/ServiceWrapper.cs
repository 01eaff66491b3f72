namespace KactusDiscovery
{
    using System.ServiceModel;

    // Abre el canal WCF del contrato T en el servidor de aplicaciones host:puerto.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string puerto)
        {
            string nombre = typeof(T).Name.StartsWith("I") ? typeof(T).Name.Substring(1) : typeof(T).Name;
            EndpointAddress direccion = new EndpointAddress("net.tcp://" + host + ":" + puerto + "/" + nombre);
            // SecurityMode.None has to match the server's binding, or the channel cannot connect.
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), direccion).CreateChannel();
        }
    }
}
