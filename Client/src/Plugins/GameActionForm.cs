using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Client.Plugins;

/* Одно действие в игре и его подпись */
public class GameAction
{
    public Action action;
    public string title;
}

/// <summary>
/// Runs the actions one by one on a timer, showing each title and the progress. With ConfInit the
/// artifacts are reloaded first, with FrameUpdate the game's frames are refreshed at the end; then
/// complete_title is shown and the form closes itself.
/// </summary>
public class GameActionForm : Form
{
    public List<GameAction> actions = new List<GameAction>();

    public string complete_title = "";

    public bool ConfInit;

    public bool FrameUpdate;

    private int step;

    private IContainer components = null;

    private Label label1;

    private ProgressBar progressBar1;

    private Timer timer1;

    public GameActionForm()
    {
        InitializeComponent();
    }

    private void GameActionForm_Shown(object sender, EventArgs e)
    {
        // Each action gets one tick and a final tick follows, so 3 actions give a Maximum of 4.
        progressBar1.Maximum = actions.Count + 1;
        timer1.Start();
    }

    private void timer1_Tick(object sender, EventArgs e)
    {
        // The tick after the last step closes the form. At 300 ms per tick, 3 actions close it on
        // the fifth tick, about 1.5 s after Shown.
        if (step > actions.Count)
        {
            timer1.Stop();
            Close();
            return;
        }
        if (step == 0 && ConfInit)
        {
            // Runs on the first tick, before the first action, so ArtifactAction sees a fresh
            // list.
            GameAutoPut.getUserConf();
        }
        if (step < actions.Count)
        {
            label1.Text = actions[step].title;
            actions[step].action();
        }
        else
        {
            if (FrameUpdate)
            {
                GameAutoPut.mainFrameUpdate();
            }
            label1.Text = complete_title;
        }
        // step ends at Count + 1, equal to Maximum, so Value never goes past it.
        progressBar1.Value = ++step;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new Container();
        label1 = new Label();
        progressBar1 = new ProgressBar();
        timer1 = new Timer(components);
        SuspendLayout();
        label1.Location = new System.Drawing.Point(12, 9);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(276, 17);
        label1.TabIndex = 0;
        label1.Text = "Подождите…";
        progressBar1.Location = new System.Drawing.Point(12, 32);
        progressBar1.Name = "progressBar1";
        progressBar1.Size = new System.Drawing.Size(276, 23);
        progressBar1.TabIndex = 1;
        timer1.Interval = 300;
        timer1.Tick += timer1_Tick;
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(300, 67);
        base.Controls.Add(progressBar1);
        base.Controls.Add(label1);
        base.ControlBox = false;
        base.FormBorderStyle = FormBorderStyle.FixedSingle;
        base.Name = "GameActionForm";
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterScreen;
        Text = "Комплекты";
        base.Shown += GameActionForm_Shown;
        ResumeLayout(false);
    }
}
