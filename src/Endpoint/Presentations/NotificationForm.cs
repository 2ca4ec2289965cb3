/*
 * Hidden, taskbar-less form whose only visible part is a tray icon with a balloon tip and an exit
 * menu; choosing exit dispatches ExitFormRequested rather than closing the form itself.
 */
using Rennotia.Notification.Office.Endpoint.Events;
using Rennotia.Notification.Office.Framework.Core;
using System.Windows.Forms;

namespace Rennotia.Notification.Office.Endpoint.Presentations;

public class NotificationForm : Form
{
    private readonly IEventDispatcher eventDispatcher;
    private System.ComponentModel.IContainer components;
    private NotifyIcon notifyIcon;
    private ContextMenuStrip contextMenuStrip1;
    private ToolStripMenuItem ExitToolStripMenuItem;

    public NotificationForm(IEventDispatcher eventDispatcher)
    {
        InitializeComponent();
        // Keeps the window off screen, so only the tray icon set up in InitializeComponent shows.
        Visible = false;

        this.eventDispatcher = eventDispatcher;
    }

    private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
    {
        eventDispatcher.Dispatch(new ExitFormRequested());
    }

    private void NotificationForm_Load(object sender, EventArgs e)
    {
        // Runs when the message loop first loads the form; 5000 is the requested timeout in
        // milliseconds.
        notifyIcon.ShowBalloonTip(5000);
    }

    protected override void Dispose(bool disposing)
    {
        // The container owns the tray icon and its menu, so disposing it removes the icon from the
        // tray.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationForm));
        notifyIcon = new NotifyIcon(components);
        contextMenuStrip1 = new ContextMenuStrip(components);
        ExitToolStripMenuItem = new ToolStripMenuItem();
        contextMenuStrip1.SuspendLayout();
        SuspendLayout();
        // 
        // notifyIcon
        // 
        notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
        notifyIcon.BalloonTipText = "مرورگر ویرایش فایل در حال اجراست";
        notifyIcon.BalloonTipTitle = "مرورگر ویرایش فایل";
        notifyIcon.ContextMenuStrip = contextMenuStrip1;
        notifyIcon.Icon = (System.Drawing.Icon)resources.GetObject("notifyIcon.Icon");
        notifyIcon.Text = "مرورگر ویرایش فایل";
        notifyIcon.Visible = true;
        // 
        // contextMenuStrip1
        // 
        contextMenuStrip1.Items.AddRange(new ToolStripItem[] { ExitToolStripMenuItem });
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.Size = new System.Drawing.Size(100, 26);
        // 
        // ExitToolStripMenuItem
        // 
        ExitToolStripMenuItem.Name = "ExitToolStripMenuItem";
        ExitToolStripMenuItem.Size = new System.Drawing.Size(99, 22);
        ExitToolStripMenuItem.Text = "خروج";
        ExitToolStripMenuItem.Click += new EventHandler(ExitToolStripMenuItem_Click);
        // 
        // NotificationForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(800, 450);
        Name = "NotificationForm";
        RightToLeft = RightToLeft.Yes;
        RightToLeftLayout = true;
        ShowInTaskbar = false;
        Text = "Notification";
        WindowState = FormWindowState.Minimized;
        Load += new EventHandler(NotificationForm_Load);
        contextMenuStrip1.ResumeLayout(false);
        ResumeLayout(false);
    }
}
