/*
 * Presents an LG TV as a host node whose settings, values and functions the host can show, and
 * passes requests on to an LGTVDriver. While PropertiesSetterActionEnabled is false, the value
 * setters only store the value and raise a change. While it is true, they send a command to the
 * driver and, except for Mute, leave the field alone. The public On* methods write the fields
 * directly and notify through Host.ForcePropertyChange, so updating state never sends a command
 * back. OnInit must run first: it creates the driver, restores the saved Input and Channel and
 * starts discovery. DiscoveryComplete then stores the address and MAC and restarts the host.
 */
using BOSCommon;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Discovery;
using BOSCommon.Drivers.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using RenriLia.LGTV.Driver;
using RenriLia.LGTV.Driver.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using static RenriLia.LGTV.LGTV;
using Channel = RenriLia.LGTV.Driver.Json.JsonChannel.Channel;

namespace RenriLia.LGTV;

[NodeInfo(DisplayName = "LG TV", Icon = "LG.svg", Info = "LG TV Driver", 
           Parents = "DorroFen.Devices, DorroFen", DefaultTemplate = "LGTV")]
[Serializable()]
public class LGTV : NodeBaseDeviceDemo
{
   /// <summary>
   /// Null until OnInit runs; each setter that forwards to it checks for null first.
   /// </summary>
   private LGTVDriver mDriver;
   private bool mPower;
   private bool mMute;
   private int mVolume;
   /// <summary>
   /// Mode is an index into StatusValues; OnInputs rebuilds the item list from the reported input
   /// ids.
   /// </summary>
   private BOSEnum mInput = new();
   private BOSEnum mChannel = new();
   private string mAddress;
   private string mMACAddress;
   /// <summary>
   /// The Channel setter indexes this list by mChannel.Mode, so its order must match the names
   /// OnChannelList gives mChannel.
   /// </summary>
   private List<Channel> mChannelList;
   /// <summary>
   /// Cursor kept only for ToggleInput; it is not read back from mInput.Mode.
   /// </summary>
   private int mInputIndex;
   /// <summary>
   /// Defaults to true, so Url starts as wss on port 3001.
   /// </summary>
   private bool mSecure = true;
   private string mClientKey;

   public override IDriver Driver { get { return mDriver; } }

   public LGTV() : base() { }

   public LGTV(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

   [NodeSetting(DisplayName = "Address", Description = "IP Address.")]
   public string Address
   {
      get { return mAddress; }
      set
      {
         mAddress = value;
         // Url is built from Address, so its change is raised as well.
         OnPropertyChanged(nameof(Url));
         OnPropertyChanged(nameof(Address));
      }
   }

   [NodeSetting(DisplayName = "Secure Connection", Description = "Newer TVs require secure connection.")]
   public bool Secure
   {
      get { return mSecure; }
      set
      {
         // Notifies only on a real change; Url depends on this flag too.
         if (value != Secure)
         {
            mSecure = value;
            OnPropertyChanged(nameof(Url));
            OnPropertyChanged(nameof(Secure));
         }
      }
   }

   public string Url 
   {
      get
      {
         if(!Secure) return "ws://" + Address + ":3000/";
         else return "wss://" + Address + ":3001/";
      }
   }

   [NodeSetting(DisplayName ="MAC Address")]
   public string MACAddress
   {
      get { return mMACAddress; }
      set
      {
         mMACAddress = value;
         OnPropertyChanged(nameof(MACAddress));
      }
   }

   [NodeSetting(Hidden = true)]
   public List<Channel> ChannelList
   {
      get { return mChannelList; }
      set
      {
         mChannelList = value;
         OnPropertyChanged(nameof(ChannelList));
      }
   }

   [NodeSetting(Hidden = true)]
   public string ClientKey
   {
      get { return mClientKey; }
      set
      {
         mClientKey = value;
         OnPropertyChanged(nameof (ClientKey));
      }
   }

   [NodeValue(DisplayName = "Power", Description = "")]
   public bool Power 
   { 
      get { return mPower; } 
      set
      {
         // Store-only path; when actions are enabled, mPower is not set here and changes only
         // through OnPower.
         if (!PropertiesSetterActionEnabled)
         {
            mPower = value;
            OnPropertyChanged(nameof(Power));
            return;
         }

         // True wakes the TV over the network; false asks the driver to power off.
         if(value)
         {
            PowerOn();
            return;
         }

         if(mDriver != null) mDriver.PowerOff();
      }
   }

   [NodeValue(DisplayName = "Input", Description = "")]
   public BOSEnum Input
   {
      get { return mInput; }
      set
      {
         if (!PropertiesSetterActionEnabled)
         {
            mInput = value;
            OnPropertyChanged(nameof(Input));
            return;
         }

         // Only Mode is copied, so mInput keeps its own item list. The driver is sent the name of
         // the selected item.
         mInput.Mode = value.Mode;

         if (mDriver != null) mDriver.SetInput(mInput.GetName());

      }
   }

   [NodeValue(DisplayName = "Volume", Description = "", Template = "Volume")]
   public int Volume
   {
      get { return mVolume; }
      set
      {
         if (!PropertiesSetterActionEnabled)
         {
            mVolume = value;
            OnPropertyChanged(nameof(Volume));
            return;
         }

         // mVolume is left unchanged here and updated by OnVolume or OnAudioStatus.
         if (mDriver != null) mDriver.SetVolume(value);

      }
   }

   [NodeValue(DisplayName = "Mute", Description = "", Template = "Mute")]
   public bool Mute
   {
      get { return mMute; }
      set
      {
         // Unlike the other values, Mute stores and notifies before sending, so the field changes
         // even when actions are enabled.
         mMute = value;
         OnPropertyChanged(nameof(Mute));

         if (!PropertiesSetterActionEnabled) return;

         if (mDriver != null) mDriver.SetMute(value);

      }
   }

   [NodeValue(DisplayName = "Channel", Description = "", Template = "Setpoint")]
   public BOSEnum Channel
   {
      get { return mChannel; }
      set
      {
         if (!PropertiesSetterActionEnabled)
         {
            mChannel = value;
            OnPropertyChanged(nameof(Channel));
            return;
         }

         mChannel.Mode = value.Mode;

         // Requires ChannelList to be set and at least Mode + 1 long; OnChannelList builds both
         // lists in the same order.
         if (mDriver != null) mDriver.SetChannel(ChannelList[value.Mode].ChannelId);

      }
   }

   [NodeFunction(DisplayName = "Toggle Input")]
   public void ToggleInput()
   {
      // With three inputs, index 2 becomes 3 and wraps to 0. Assigning through Input lets the
      // setter send the choice when actions are enabled.
      mInputIndex++;
      if(mInputIndex >=  Input.StatusValues.Count) mInputIndex = 0;
      mInput.Mode = mInputIndex;
      Input = mInput;
   }

   [NodeFunction(DisplayName = "Toggle Mute")]
   public void ToggleMute()
   {
      // Flips the field, then runs the setter, which stores, notifies and sends the new state.
      mMute = !mMute;
      Mute = mMute;
   }

   /// <summary>Num Keys</summary>   
   public enum NumberKey
   {
      NUM_0,
      NUM_1,
      NUM_2,
      NUM_3,
      NUM_4,
      NUM_5,
      NUM_6,
      NUM_7,
      NUM_8,
      NUM_9,
      DASH,
      ENTER
   }

   /// <summary>
   /// This and the following functions call mDriver directly, so they need OnInit to have run.
   /// </summary>
   [NodeFunction(DisplayName = "Send Number Key")]
   public void SendNumberKey(NumberKey key)
   {
      mDriver.SendNumberKey(key);
   }

   [NodeFunction(DisplayName = "Home")]
   public void Home()
   {
      mDriver.Home();
   }

   [NodeFunction(DisplayName = "Back")]
   public void Back()
   {
      mDriver.Back();
   }

   [NodeFunction(DisplayName = "Up")]
   public void Up()
   {
      mDriver.Up();
   }

   [NodeFunction(DisplayName = "Down")]
   public void Down()
   {
      mDriver.Down();
   }

   [NodeFunction(DisplayName = "Left")]
   public void Left()
   {
      mDriver.Left();
   }

   [NodeFunction(DisplayName = "Right")]
   public void Right()
   {
      mDriver.Right();
   }

   [NodeFunction(DisplayName = "Ok")]
   public void Ok()
   {
      mDriver.Ok();
   }

   [NodeFunction(DisplayName = "Volume Up")]
   public void VolumeUp()
   {
      mDriver.VolumeUp();
   }

   [NodeFunction(DisplayName = "Volume Down")]
   public void VolumeDown()
   {
      mDriver.VolumeDown();
   }

   [NodeFunction(DisplayName = "Channel Up")]
   public void ChannelUp()
   {
      mDriver.ChannelUp();
   }

   [NodeFunction(DisplayName = "Channel Down")]
   public void ChannelDown()
   {
      mDriver.ChannelDown();
   }

   [NodeFunction(DisplayName = "Send Notification")]
   public void SendNotification(string msg)
   {
      mDriver.SendNotification(msg);
   }

   [NodeFunction(DisplayName = "Launch Browser")]
   public void LaunchBrowser(string url)
   {
      mDriver.LaunchBrowser(url);
   }

   [NodeFunction(DisplayName = "Launch Youtube")]
   public void LaunchYoutube(string url)
   {
      mDriver.LaunchYoutube(url);
   }

   [NodeFunction(DisplayName = "Launch Hulu")]
   public void LaunchHulu(string contentId)
   {
      mDriver.LaunchHulu(contentId);
   }

   [NodeFunction(DisplayName = "Launch Netflix")]
   public void LaunchNetflix(string contentId)
   {
      mDriver.LaunchNetflix(contentId);
   }

   [NodeFunction(Hidden = true)]
   public void GetInputs()
   {
      mDriver.GetInputs();
   }

   protected override void OnInit()
   {
      base.OnInit();

      // The driver gets this node. The saved Input and Channel then replace the default BOSEnum
      // objects, with the current objects as the fallback.
      mDriver = new LGTVDriver(this);

      // Restore states.
      mInput = (BOSEnum)Host.GetSavedValue("Input", mInput);
      mChannel = (BOSEnum)Host.GetSavedValue("Channel", mChannel);

      // Add discovery
      InitDiscovery(new LGTVDiscovery());
   }

   protected override async Task OnStopAsync()
   {
      // The base stop completes before the driver connection is closed.
      await base.OnStopAsync();

      if (mDriver != null) await mDriver.DisconnectAsync();
   }

   //--------------------------------------------------------------------------------------
   //
   // SETUP
   //
   //--------------------------------------------------------------------------------------

   public override void DiscoveryComplete(DiscoveryData data)
   {
      // Address is set first because the MAC lookup reads it. Restart is requested only after
      // address, MAC and Enabled are all set.
      Address = data.Address;
      this.MACAddress = ArpHelper.GetMacAddress(Address);
      Enabled = true;
      Host.BeginRestart();
   }

   public void OnPower(bool power)
   {
      // Notifies only on change and bypasses the Power setter, so no command is sent.
      if (mPower != power)
      {
         mPower = power;
         Host.ForcePropertyChange(nameof(Power));
      }
   }

   public void OnClientKey(string key)
   {
      // Goes through the ClientKey setter so its change is raised.
      ClientKey = key;
   }

   public void OnInputs(List<string> inputIds)
   {
      // Replaces the item list; Mode is not reset here.
      mInput.CreateFromList(inputIds);
      Host.ForcePropertyChange(nameof(Input));
   }

   public void OnChannelList(List<Channel> channels)
   {
      ChannelList = channels;

      // Names are added in list order, so item i refers to ChannelList[i].
      List<string> chList = new();
      foreach (Channel channel in channels) { chList.Add(channel.ChannelName); }
      mChannel.CreateFromList(chList);
      Host.ForcePropertyChange(nameof(Channel));
      ChannelList = channels;
   }

   public void OnGetChannel(Channel channel)
   {
      // Matches by name, taking the first item if names repeat. A name with no matching item
      // leaves Channel unchanged.
      EnumItem? item = mChannel.StatusValues.FirstOrDefault(x => x.Text == channel.ChannelName);
      if (item == null) return;
      mChannel.Mode = item.Value;
      Host.ForcePropertyChange(nameof(Channel));
   }

   public void OnVolume(int volume)
   {
      if (mVolume != volume)
      {
         mVolume = volume;
         Host.ForcePropertyChange(nameof(Volume));
      }
   }

   public void OnMute(bool mute)
   {
      if (mMute != mute)
      {
         mMute = mute;
         Host.ForcePropertyChange(nameof(Mute));
      }
   }

   /// <summary>
   /// Volume and mute are compared and notified separately, so only the part that changed raises a
   /// change.
   /// </summary>
   public void OnAudioStatus(int volume, bool mute)
   {
      if (mVolume != volume)
      {
         mVolume = volume;
         Host.ForcePropertyChange(nameof(Volume));
      }

      if (mMute != mute)
      {
         mMute = mute;
         Host.ForcePropertyChange(nameof(Mute));
      }
   }

   // WOL 
   private void PowerOn()
   {
      // Sends the wake packet to MACAddress. The reconnect is not awaited, so the Power setter
      // returns at once.
      WakeUpOnLan.WakeUp(Host, MACAddress);
      ReconnectAsync();
   }

   private async Task ReconnectAsync()
   {
      // Waits 3000 ms before dropping and reopening the connection.
      await Task.Delay(3000);
      await DisconnectAsync();
      await ConnectAsync();
   }
}
