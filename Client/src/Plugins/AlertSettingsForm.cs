/*
 * Lets the user choose sound, taskbar-flash and tray-notification alerts. On load, each control is
 * filled from Params.AlarmParams. The OK button writes every control back and calls Save, while
 * Cancel just closes. Params.AlarmParams is the only state the form shares with the rest of the
 * program.
 */
using Client.Utils;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Client.Plugins;

public class AlertSettingsForm : Form
{
    private IContainer components = null;

    private CheckBox AlarmStartFight;

    private CheckBox FlashWindowStartFight;

    private Label label1;

    private CheckBox FlashWindowDungeon;

    private CheckBox AlarmDungeon;

    private Label label2;

    private CheckBox FlashWindowResourceComplete;

    private CheckBox AlarmResourceComplete;

    private Label label3;

    private CheckBox FlashWindowPost;

    private CheckBox AlarmPost;

    private Label label4;

    private CheckBox FlashWindowMessage;

    private CheckBox AlarmMessage;

    private CheckBox ShowMessageTray;

    private Label label5;

    private Button button1;

    private Button button2;

    private RadioButton radioButton1;

    private RadioButton radioButton2;

    public AlertSettingsForm()
    {
        InitializeComponent();
        button1.Focus();
    }

    /// <summary>
    /// Runs on the form's Load event. Each checkbox mirrors the setting of the same name.
    /// StandartTray picks which radio button is checked, so one of the two is always selected when
    /// the form opens.
    /// </summary>
    private void AlertSettingsForm_Load(object sender, EventArgs e)
    {
        AlarmStartFight.Checked = Params.AlarmParams.AlarmStartFight;
        FlashWindowStartFight.Checked = Params.AlarmParams.FlashWindowStartFight;
        AlarmDungeon.Checked = Params.AlarmParams.AlarmDungeon;
        FlashWindowDungeon.Checked = Params.AlarmParams.FlashWindowDungeon;
        AlarmResourceComplete.Checked = Params.AlarmParams.AlarmResourceComplete;
        FlashWindowResourceComplete.Checked = Params.AlarmParams.FlashWindowResourceComplete;
        AlarmPost.Checked = Params.AlarmParams.AlarmPost;
        FlashWindowPost.Checked = Params.AlarmParams.FlashWindowPost;
        AlarmMessage.Checked = Params.AlarmParams.AlarmMessage;
        FlashWindowMessage.Checked = Params.AlarmParams.FlashWindowMessage;
        ShowMessageTray.Checked = Params.AlarmParams.ShowMessageTray;
        if (Params.AlarmParams.StandartTray)
        {
            radioButton1.Checked = true;
        }
        else
        {
            radioButton2.Checked = true;
        }
    }

    private void label3_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Closes without touching Params.AlarmParams, so any edits are dropped. The next Load reads
    /// the stored values again.
    /// </summary>
    private void button2_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Copies all controls back before Save and Close. StandartTray is taken only from
    /// radioButton1, so it is false whenever radioButton2 is selected.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
        Params.AlarmParams.AlarmStartFight = AlarmStartFight.Checked;
        Params.AlarmParams.FlashWindowStartFight = FlashWindowStartFight.Checked;
        Params.AlarmParams.AlarmDungeon = AlarmDungeon.Checked;
        Params.AlarmParams.FlashWindowDungeon = FlashWindowDungeon.Checked;
        Params.AlarmParams.AlarmResourceComplete = AlarmResourceComplete.Checked;
        Params.AlarmParams.FlashWindowResourceComplete = FlashWindowResourceComplete.Checked;
        Params.AlarmParams.AlarmPost = AlarmPost.Checked;
        Params.AlarmParams.FlashWindowPost = FlashWindowPost.Checked;
        Params.AlarmParams.AlarmMessage = AlarmMessage.Checked;
        Params.AlarmParams.FlashWindowMessage = FlashWindowMessage.Checked;
        Params.AlarmParams.ShowMessageTray = ShowMessageTray.Checked;
        Params.AlarmParams.StandartTray = radioButton1.Checked;
        Params.AlarmParams.Save();
        Close();
    }

    /// <summary>
    /// InitializeComponent never assigns components, so it stays null and only the base disposal
    /// runs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// AlarmPost and FlashWindowPost are created disabled. The user cannot change them, but Load
    /// and OK still read and write their values, so their stored settings carry through unchanged.
    /// </summary>
    private void InitializeComponent()
    {
        AlarmStartFight = new CheckBox();
        FlashWindowStartFight = new CheckBox();
        label1 = new Label();
        FlashWindowDungeon = new CheckBox();
        AlarmDungeon = new CheckBox();
        label2 = new Label();
        FlashWindowResourceComplete = new CheckBox();
        AlarmResourceComplete = new CheckBox();
        label3 = new Label();
        FlashWindowPost = new CheckBox();
        AlarmPost = new CheckBox();
        label4 = new Label();
        FlashWindowMessage = new CheckBox();
        AlarmMessage = new CheckBox();
        ShowMessageTray = new CheckBox();
        label5 = new Label();
        button1 = new Button();
        button2 = new Button();
        radioButton1 = new RadioButton();
        radioButton2 = new RadioButton();
        SuspendLayout();
        AlarmStartFight.AutoSize = true;
        AlarmStartFight.Location = new System.Drawing.Point(12, 12);
        AlarmStartFight.Name = "AlarmStartFight";
        AlarmStartFight.Size = new System.Drawing.Size(169, 17);
        AlarmStartFight.TabIndex = 0;
        AlarmStartFight.Text = "Издавать звук в начале боя";
        AlarmStartFight.UseVisualStyleBackColor = true;
        FlashWindowStartFight.AutoSize = true;
        FlashWindowStartFight.Location = new System.Drawing.Point(12, 35);
        FlashWindowStartFight.Name = "FlashWindowStartFight";
        FlashWindowStartFight.Size = new System.Drawing.Size(223, 17);
        FlashWindowStartFight.TabIndex = 1;
        FlashWindowStartFight.Text = "Мигать в панели задач при начале боя";
        FlashWindowStartFight.UseVisualStyleBackColor = true;
        label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        label1.BorderStyle = BorderStyle.Fixed3D;
        label1.Location = new System.Drawing.Point(12, 56);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(409, 2);
        label1.TabIndex = 2;
        label1.Text = "label1";
        FlashWindowDungeon.AutoSize = true;
        FlashWindowDungeon.Location = new System.Drawing.Point(12, 84);
        FlashWindowDungeon.Name = "FlashWindowDungeon";
        FlashWindowDungeon.Size = new System.Drawing.Size(400, 17);
        FlashWindowDungeon.TabIndex = 4;
        FlashWindowDungeon.Text = "Мигать в панели задач при входе в подземелье и подтверждении заявки";
        FlashWindowDungeon.UseVisualStyleBackColor = true;
        AlarmDungeon.AutoSize = true;
        AlarmDungeon.Location = new System.Drawing.Point(12, 61);
        AlarmDungeon.Name = "AlarmDungeon";
        AlarmDungeon.Size = new System.Drawing.Size(358, 17);
        AlarmDungeon.TabIndex = 3;
        AlarmDungeon.Text = "Издавать звук при входе в подземелье и подтверждении заявки";
        AlarmDungeon.UseVisualStyleBackColor = true;
        label2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        label2.BorderStyle = BorderStyle.Fixed3D;
        label2.Location = new System.Drawing.Point(11, 106);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(409, 2);
        label2.TabIndex = 5;
        label2.Text = "label2";
        FlashWindowResourceComplete.AutoSize = true;
        FlashWindowResourceComplete.Location = new System.Drawing.Point(11, 134);
        FlashWindowResourceComplete.Name = "FlashWindowResourceComplete";
        FlashWindowResourceComplete.Size = new System.Drawing.Size(307, 17);
        FlashWindowResourceComplete.TabIndex = 7;
        FlashWindowResourceComplete.Text = "Мигать в панели задач при завершении добычи ресура";
        FlashWindowResourceComplete.UseVisualStyleBackColor = true;
        AlarmResourceComplete.AutoSize = true;
        AlarmResourceComplete.Location = new System.Drawing.Point(11, 111);
        AlarmResourceComplete.Name = "AlarmResourceComplete";
        AlarmResourceComplete.Size = new System.Drawing.Size(271, 17);
        AlarmResourceComplete.TabIndex = 6;
        AlarmResourceComplete.Text = "Издавать звук при завершении добычи ресурса";
        AlarmResourceComplete.UseVisualStyleBackColor = true;
        label3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        label3.BorderStyle = BorderStyle.Fixed3D;
        label3.Location = new System.Drawing.Point(11, 154);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(409, 2);
        label3.TabIndex = 8;
        label3.Text = "label3";
        FlashWindowPost.AutoSize = true;
        FlashWindowPost.Enabled = false;
        FlashWindowPost.Location = new System.Drawing.Point(11, 182);
        FlashWindowPost.Name = "FlashWindowPost";
        FlashWindowPost.Size = new System.Drawing.Size(252, 17);
        FlashWindowPost.TabIndex = 10;
        FlashWindowPost.Text = "Мигать в панели задач при получении почты";
        FlashWindowPost.UseVisualStyleBackColor = true;
        AlarmPost.AutoSize = true;
        AlarmPost.Enabled = false;
        AlarmPost.Location = new System.Drawing.Point(11, 159);
        AlarmPost.Name = "AlarmPost";
        AlarmPost.Size = new System.Drawing.Size(210, 17);
        AlarmPost.TabIndex = 9;
        AlarmPost.Text = "Издавать звук при получении почты";
        AlarmPost.UseVisualStyleBackColor = true;
        label4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        label4.BorderStyle = BorderStyle.Fixed3D;
        label4.Location = new System.Drawing.Point(11, 203);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(409, 2);
        label4.TabIndex = 11;
        label4.Text = "label4";
        FlashWindowMessage.AutoSize = true;
        FlashWindowMessage.Location = new System.Drawing.Point(11, 231);
        FlashWindowMessage.Name = "FlashWindowMessage";
        FlashWindowMessage.Size = new System.Drawing.Size(384, 17);
        FlashWindowMessage.TabIndex = 13;
        FlashWindowMessage.Text = "Мигать в панели задач, при получении сообщений, адресованных мне";
        FlashWindowMessage.UseVisualStyleBackColor = true;
        AlarmMessage.AutoSize = true;
        AlarmMessage.Location = new System.Drawing.Point(11, 208);
        AlarmMessage.Name = "AlarmMessage";
        AlarmMessage.Size = new System.Drawing.Size(339, 17);
        AlarmMessage.TabIndex = 12;
        AlarmMessage.Text = "Издавать звук при получении сообщений, адресованных мне";
        AlarmMessage.UseVisualStyleBackColor = true;
        ShowMessageTray.AutoSize = true;
        ShowMessageTray.Location = new System.Drawing.Point(11, 254);
        ShowMessageTray.Name = "ShowMessageTray";
        ShowMessageTray.Size = new System.Drawing.Size(403, 17);
        ShowMessageTray.TabIndex = 14;
        ShowMessageTray.Text = "Показывать сообщения, адресованные мне, когда клиент свернут в трей";
        ShowMessageTray.UseVisualStyleBackColor = true;
        label5.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        label5.BorderStyle = BorderStyle.Fixed3D;
        label5.Location = new System.Drawing.Point(11, 293);
        label5.Name = "label5";
        label5.Size = new System.Drawing.Size(409, 2);
        label5.TabIndex = 15;
        label5.Text = "label5";
        button1.Location = new System.Drawing.Point(127, 310);
        button1.Name = "button1";
        button1.Size = new System.Drawing.Size(75, 23);
        button1.TabIndex = 16;
        button1.Text = "Ок";
        button1.UseVisualStyleBackColor = true;
        button1.Click += button1_Click;
        button2.Location = new System.Drawing.Point(228, 310);
        button2.Name = "button2";
        button2.Size = new System.Drawing.Size(75, 23);
        button2.TabIndex = 17;
        button2.Text = "Отмена";
        button2.UseVisualStyleBackColor = true;
        button2.Click += button2_Click;
        radioButton1.AutoSize = true;
        radioButton1.Location = new System.Drawing.Point(12, 273);
        radioButton1.Name = "radioButton1";
        radioButton1.Size = new System.Drawing.Size(209, 17);
        radioButton1.TabIndex = 18;
        radioButton1.TabStop = true;
        radioButton1.Text = "Стандартные уведомления Windows";
        radioButton1.UseVisualStyleBackColor = true;
        radioButton2.AutoSize = true;
        radioButton2.Location = new System.Drawing.Point(220, 273);
        radioButton2.Name = "radioButton2";
        radioButton2.Size = new System.Drawing.Size(139, 17);
        radioButton2.TabIndex = 19;
        radioButton2.TabStop = true;
        radioButton2.Text = "Уведмоления клиента";
        radioButton2.UseVisualStyleBackColor = true;
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(430, 341);
        base.Controls.Add(radioButton2);
        base.Controls.Add(radioButton1);
        base.Controls.Add(button2);
        base.Controls.Add(button1);
        base.Controls.Add(label5);
        base.Controls.Add(ShowMessageTray);
        base.Controls.Add(FlashWindowMessage);
        base.Controls.Add(AlarmMessage);
        base.Controls.Add(label4);
        base.Controls.Add(FlashWindowPost);
        base.Controls.Add(AlarmPost);
        base.Controls.Add(label3);
        base.Controls.Add(FlashWindowResourceComplete);
        base.Controls.Add(AlarmResourceComplete);
        base.Controls.Add(label2);
        base.Controls.Add(FlashWindowDungeon);
        base.Controls.Add(AlarmDungeon);
        base.Controls.Add(label1);
        base.Controls.Add(FlashWindowStartFight);
        base.Controls.Add(AlarmStartFight);
        base.FormBorderStyle = FormBorderStyle.FixedSingle;
        base.Name = "AlertSettingsForm";
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterScreen;
        Text = "Настройка оповещений";
        base.Load += AlertSettingsForm_Load;
        ResumeLayout(false);
        PerformLayout();
    }
}
