using System.ServiceModel;
using System.Xml;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel;

        public ServiceWrapper(string server, string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;

            Channel = new ChannelFactory<T>(binding, "net.tcp://" + server + ":" + port + "/" + typeof(T).Name).CreateChannel();
        }
    }
}
