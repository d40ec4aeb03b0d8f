using System.Windows.Forms;

namespace Client;

/// <summary>
/// A page's popup window. LifeSpanHandler puts the popup's browser in browPanel and, for a
/// freezing popup, shows the snapshot in pictureBox1 while the window is inactive.
/// </summary>
public class Popup : Form
{
    public Panel browPanel;

    public PictureBox pictureBox1;

    public Popup()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        browPanel = new Panel();
        pictureBox1 = new PictureBox();
        SuspendLayout();
        pictureBox1.Dock = DockStyle.Fill;
        pictureBox1.Name = "pictureBox1";
        pictureBox1.TabIndex = 1;
        pictureBox1.TabStop = false;
        pictureBox1.Visible = false;
        browPanel.Dock = DockStyle.Fill;
        browPanel.Name = "browPanel";
        browPanel.TabIndex = 0;
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(900, 900);
        base.Controls.Add(pictureBox1);
        base.Controls.Add(browPanel);
        base.Icon = Globals.MainIcon;
        base.Name = "Popup";
        base.StartPosition = FormStartPosition.Manual;
        base.TopMost = Params.ForcePopupTopMost;
        ResumeLayout(false);
    }
}
