// Part of the Makaretu.Dns stand-in (see ServiceDiscovery.cs): a DNS name such as "_hue._tcp".
namespace Makaretu.Dns
{
    public class DomainName
    {
        private readonly string mName;

        public DomainName(string name)
        {
            mName = name;
        }

        public override string ToString()
        {
            return mName;
        }
    }
}
