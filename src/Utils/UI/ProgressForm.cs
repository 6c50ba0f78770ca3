/*
 * A top-most progress window that long-running code drives step by step. Callers set a range,
 * advance the main bar and an optional sub-bar, show a message or title, and append to an optional
 * log. Every update calls Application.DoEvents, so the window repaints and its Stop button stays
 * clickable while the caller's loop runs on the UI thread. The caller polls NeedToStop to learn
 * that Stop was pressed, and reaching the maximum value disables Stop and enables Close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DBMapper;
namespace Utils.UI
{
    public class ProgressForm : Form, IProgressForm, IProgress
    {
        private bool useLog_;
        public bool UseLog
        {
            get
            {
                return useLog_;
            }
            set
            {
                useLog_ = value;
                refreshLog();
            }
        }
        private void refreshLog()
        {
            teLog.Visible = useLog_;
            // The window ends 50 pixels below the log's top when the log is hidden, or 50 pixels
            // below its bottom when it is shown.
            this.Height = (useLog_ ? teLog.Bottom : teLog.Top) + 50;
        }

        public bool Abort()
        {
            // Abort closes the form and always reports success.
            Stop();
            return true;
        }
        public void Title(string title)
        {
            this.SetTitle(title);
        }

        private int previousValue;
        public int? RefreshStep;
        public void Message(string text)
        {
            // With RefreshStep set, text updates only when the bar value is a multiple of the step
            // or has moved at least a step since the previous SetProgress. For example, with a
            // step of 10, a value of 20 updates, but 23 after 21 does not.
            if (!RefreshStep.HasValue || pbProgress.Value % RefreshStep.Value == 0 || pbProgress.Value - previousValue >= RefreshStep.Value)
            {
                this.SetText(text);
            }
        }
        public void Log(string text)
        {
            if (UseLog)
            {
                // Each line is appended with a leading CRLF, so the log starts with an empty line.
                teLog.Text += "\r\n" + text;
            }
        }
        public void Range(int min, int max)
        {
            this.SetRange(min, max);
        }
        public void Progress(int value)
        {
            this.SetProgress(value);
        }
        public bool SubProgress
        {
            set
            {
                subProgress.Visible = value;
            }
        }
        public ProgressForm()
        {
            InitializeComponent();
            refreshLog();
        }

        public void Start()
        {
            btnStop.Enabled = true;
            btnClose.Enabled = false;
            Application.DoEvents();
        }
        public void SetTitle(string title, params object[] args)
        {
            // Without args the title is used as is, so braces in it are not read as format
            // placeholders.
            this.Text = args.Length == 0 ? title : string.Format(title, args);
            Application.DoEvents();
        }
        public void SetText(string text, params object[] args)
        {
            this.lblTitle.Text = args.Length == 0 ? text : string.Format(text, args);
            Application.DoEvents();
        }
        public void SetRange(int min, int max)
        {
            pbProgress.Minimum = min;
            pbProgress.Maximum = max;
            // Each new range starts the bar empty at min.
            pbProgress.Value = min;
            Application.DoEvents();
        }
        public void SetSubRange(int min, int max)
        {
            subProgress.Minimum = min;
            subProgress.Maximum = max;
            subProgress.Value = min;
            Application.DoEvents();
        }
        public void SetProgress(int val)
        {
            // previousValue keeps the bar value from before this step for the check in Message; a
            // val outside Minimum..Maximum makes the ProgressBar throw.
            previousValue = pbProgress.Value;
            pbProgress.Value = val;
            // Only an exact hit on Maximum ends the run for the user: Stop is disabled and Close
            // enabled.
            if (val == pbProgress.Maximum)
            {
                btnStop.Enabled = false;
                btnClose.Enabled = true;
            }
            Application.DoEvents();
        }

        public void SetSubProgress(int val)
        {
            subProgress.Value = val;
            Application.DoEvents();
        }


        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }



        private bool stop_;
        private void btnStop_Click(object sender, EventArgs e)
        {
            stop_ = true;
        }

        /// <summary>
        /// Reading the property resets the flag, so one Stop click is reported to a single poll
        /// only.
        /// </summary>
        public bool NeedToStop
        {
            get
            {
                var r = stop_;
                stop_ = false;
                return r;
            }
        }

        public void Stop()
        {
            // DoEvents after Close lets the close be processed before the caller continues.
            Close();
            Application.DoEvents();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ProgressBar subProgress;
        private System.Windows.Forms.TextBox teLog;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.subProgress = new System.Windows.Forms.ProgressBar();
            this.teLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(0, 24);
            this.lblTitle.TabIndex = 0;
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(3, 60);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(531, 23);
            this.pbProgress.TabIndex = 1;
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(335, 124);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 2;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnClose
            // 
            this.btnClose.Enabled = false;
            this.btnClose.Location = new System.Drawing.Point(431, 124);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // subProgress
            // 
            this.subProgress.BackColor = System.Drawing.SystemColors.Control;
            this.subProgress.ForeColor = System.Drawing.Color.Red;
            this.subProgress.Location = new System.Drawing.Point(3, 89);
            this.subProgress.Name = "subProgress";
            this.subProgress.Size = new System.Drawing.Size(531, 15);
            this.subProgress.TabIndex = 4;
            this.subProgress.Visible = false;
            // 
            // teLog
            // 
            this.teLog.Location = new System.Drawing.Point(3, 153);
            this.teLog.Multiline = true;
            this.teLog.Name = "teLog";
            this.teLog.ReadOnly = true;
            this.teLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.teLog.Size = new System.Drawing.Size(531, 160);
            this.teLog.TabIndex = 5;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(541, 325);
            this.ControlBox = false;
            this.Controls.Add(this.teLog);
            this.Controls.Add(this.subProgress);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ProgressForm";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
