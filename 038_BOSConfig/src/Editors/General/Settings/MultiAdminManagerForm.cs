/*
 * Shows whether the host's commissioning window is open and lets the user ask the host to open it.
 * The constructor polls once, then a two-second timer polls again; each poll either fills the code
 * labels and draws a QR bitmap, or clears them and shows the Open button. Resizing the picture box
 * redraws the bitmap from the stored text, and closing the form stops the timer and frees the last
 * bitmap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using QRCoder;

namespace  BOSConfig.Editors.General.Settings {
    public partial class MultiAdminManagerForm : Form {
        private readonly NodeHost                                               mHost;
        private readonly System.Windows.Forms.Timer                             _pollTimer;
        public               MultiAdminManagerForm(NodeHost host) {
            InitializeComponent();
            mHost = host;
            // Polled once here so the status shows at once rather than after the first two-second
            // tick.
            PollMultiAdminState();
            // A Windows Forms timer raises Tick on the UI thread, so the poll can set control
            // properties directly.
            _pollTimer = new System.Windows.Forms.Timer                      {Interval = 2000};
            _pollTimer.Tick += OnPollTimerOnTick;
            _pollTimer.Start();
            
            qrPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            qrPictureBox.SizeChanged += OnQrPictureBoxSizeChanged;
            
        }
        
        private void OnPollTimerOnTick(object o, EventArgs eventArgs) {
            PollMultiAdminState();
        }
        
        private void OnQrPictureBoxSizeChanged(object sender, EventArgs e) {
            // Empty text means the window is closed and no image is shown, so there is nothing to
            // redraw.
            if (!string.IsNullOrEmpty(qrCodeLabel.Text)) {
                RenderQrToPictureBox(qrCodeLabel.Text);
            }
        }

        
        private void PollMultiAdminState() {
            try {
                // The host result must be a string array with at least two entries; a failed cast
                // or a shorter array throws, is only logged below, and leaves the controls as they
                // were.
                string[]                windowCodes = (string[]) mHost.CallFunction("GetCommissioningWindowCodes");
                string qrCode = windowCodes[0];
                string manualCode = windowCodes[1];
                if (!string.IsNullOrEmpty(manualCode)) {
                    labelStatus.Text      =  "Open";
                    labelStatus.BackColor                 =  Color.PaleGreen; 
                    StartButton.Visible                   =  false;
                    manualCodeLabel.Text  =  qrCode;
                    qrCodeLabel.Text =  manualCode;
                    RenderQrToPictureBox(manualCode);
                }
                else {
                    labelStatus.Text      =  "Closed";
                    labelStatus.BackColor =  Color.LightCoral;
                    StartButton.Visible                   =  true;
                    manualCodeLabel.Text =  string.Empty;
                    qrCodeLabel.Text =  string.Empty;
                    var image = qrPictureBox.Image;
                    qrPictureBox.Image = null;
                    image?.Dispose();
                }
            }
            catch (Exception e) {
                Console.WriteLine(e);
            }
        }
        
        private void RenderQrToPictureBox(string qrText) {
            using var gen  = new QRCodeGenerator();
            using var data = gen.CreateQrCode(qrText, QRCodeGenerator.ECCLevel.Q, false, false, QRCodeGenerator.EciMode.Default, -1);
            using var code = new QRCoder.QRCode(data);
            // PictureBox Client-Size (quadratischer Bereich)
            int side     = Math.Max(1, Math.Min(qrPictureBox.ClientSize.Width, qrPictureBox.ClientSize.Height));
            // Integer division picks the largest whole module size that fits: a 180-pixel side and
            // a matrix count of 37 give 4 pixels per module, and the Max calls keep both the
            // divisor and the result at least 1.
            int pxPerMod = Math.Max(1, side / Math.Max(1, data.ModuleMatrix.Count));
            var bmp      = code.GetGraphic(pxPerMod); // QuietZone um das Bitmap enthalten
            // altes Bild sauber freigeben
            var old = qrPictureBox.Image;
            qrPictureBox.Image = bmp;
            old?.Dispose();
        }
        
        protected override void OnFormClosed(FormClosedEventArgs e) {
            // Stopped first so no later tick polls the host or touches controls after the form has
            // closed.
            _pollTimer.Stop();
            _pollTimer.Dispose();
            var image = qrPictureBox.Image;
            qrPictureBox.Image = null;
            image?.Dispose();
            base.OnFormClosed(e);
        }

        private void button1_Click(object sender, EventArgs e) {
            // Only asks the host to open the window; the status, labels and image change on a
            // later poll.
            mHost.CallFunction("OpenCommissioningWindow");
        }
    }
}
