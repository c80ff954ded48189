/*
 * Publishes the accessory over mDNS as a _hap._tcp service, building its profile and TXT
 * properties from the shared Endpoints object. Only one ServiceDiscovery instance is held in
 * mServiceDiscovery at a time. Advertise closes any running one before creating a new one.
 * IncreaseConfigurationNumber closes, bumps the configuration number in Endpoints and advertises
 * again, so the c# property carries the new value.
 */
using ZalraNor.Common;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using Makaretu.Dns;

namespace ZalraNor.Driver
{
    public class Bonjour
    {
        private readonly Endpoints mEndpoints;

        /// <summary>
        /// ServiceDiscoveryクラスのためのインスタンス
        /// </summary>
        private ServiceDiscovery mServiceDiscovery;

        public Bonjour(Endpoints endpoints)
        {
            mEndpoints = endpoints;
            mServiceDiscovery = null;
        }

        /// <summary>
        /// mDNSサーバの起動処理。この処理が終わるとHAPクライアントにその存在を見つけてもらえる。
        /// </summary>
        public void Advertise()
        {
            //2つの重複して起動させない。もしすでにADVERTISE TIMEであれば、クローズさせて終了させる。
            if (mServiceDiscovery != null)
            {
                Close();
            }

            // The host name goes through a helper with a 63-byte UTF-8 bound, and the result
            // serves as both the service instance name and the md property.
            var rfc1034CompliantHostName = StringEncodingHelper.GetStringByUTF8MaximumByteLength(mEndpoints.Host.Name, 63);

            ServiceProfile profile = new ServiceProfile(rfc1034CompliantHostName, "_hap._tcp", (ushort)mEndpoints.Port, null);
            profile.AddProperty("md", rfc1034CompliantHostName);
            profile.AddProperty("id", mEndpoints.AccessoryPairingID);
            profile.AddProperty("c#", "" + mEndpoints.ConfigurationNumber);
            profile.AddProperty("pv", "1.1");
            profile.AddProperty("s#", "1");
            profile.AddProperty("ci", "2");
            // sf starts at 1 and becomes 0 once Endpoints reports the accessory as paired.
            int sf = 1;
            if (mEndpoints.Paired)
            {
                sf = 0;
            }
            profile.AddProperty("sf", "" + sf);

            mServiceDiscovery = new ServiceDiscovery();
            mServiceDiscovery.Advertise(profile);
        }

        /// <summary>
        /// mDNSサーバを閉じる
        /// </summary>
        public void Close()
        {
            mServiceDiscovery.Unadvertise();
            mServiceDiscovery.Dispose();
            mServiceDiscovery = null;
        }

        public void IncreaseConfigurationNumber()
        {
            // Close dereferences mServiceDiscovery, so Advertise must have run before this is
            // called.
            Close();

            mEndpoints.ConfigurationNumber++;
            // If the increment lands on 0, it is replaced by 1, so this step never leaves the
            // configuration number at 0.
            if (mEndpoints.ConfigurationNumber == 0)
            {
                mEndpoints.ConfigurationNumber = 1;
            }

            Advertise();
        }
    }
}
