/*
 * Shows a pairing-code entry screen: a device panel on top, a large text box for the code with a
 * note beside it, and a panel below that fills with status items. Assigning Device goes through
 * the base property and then pushes the same value into the embedded device view. Once loaded, a
 * one-second timer appends one prepared status item per tick. After the last item it clears the
 * panel and starts over, so the sequence loops for as long as the timer runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Oblenia.Wording;
using ZALRIRO.Structs;

namespace ZALRIRO.UI
{
    public class ViewBthPairManualCode : ParentViewBthPair
    {
        /// <summary>
        /// Created in OnLoad; its Tag carries the boxed index of the next item to show between
        /// ticks.
        /// </summary>
        private Timer _progressTimer;

        private List<ViewProgressItem> _progressItems;
        private System.ComponentModel.IContainer components;
        private ViewProgressItem viewProgessItem1;
        private FlowLayoutPanel flowLayoutPanel1;
        private ViewProgressItem viewProgessItem2;
        private ViewProgressItem viewProgessItem3;
        private ViewProgressItem viewProgessItem4;
        private ViewDeviceBthPair viewDeviceShort1;
        private Label label1;
        private TextBox textBox1;
        private FlowLayoutPanel flowLayoutPanel2;
        private Label lblNote;
        private Label label3;

        public override Device Device
        {
            get
            {
                return base.Device;
            }
            set
            {
                base.Device = value;
                // Runs after the base setter so the child view reads the value just stored.
                this.ReactToDeviceChange();
            }
        }
        private void ReactToDeviceChange()
        {
            this.viewDeviceShort1.Device = this.Device;
        }

        private void _progressTimer_Tick(object sender, EventArgs e)
        {
            // Tag must already hold an int; OnLoad sets it to 0 before Start, otherwise this
            // unboxing would throw.
            int index = (int)_progressTimer.Tag;

            //try again from beginning
            if (index >= _progressItems.Count)
            {
                this.flowLayoutPanel1.Controls.Clear();
                index = 0;
            }

            this.flowLayoutPanel1.Controls.Add(_progressItems[index]);

            index++;
            _progressTimer.Tag = index;
        }

        public ViewBthPairManualCode()
        {
            this.InitializeComponent();

            // Removes the designer's four placeholder items so the timer fills an empty panel;
            // those placeholders are separate instances from the ones in _progressItems.
            this.flowLayoutPanel1.Controls.Clear();
        }

        /// <summary>
        /// Prepares the sample progress items and starts the timer that shows them one by one
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The list must exist before the timer starts, since each tick indexes into it.
            _progressItems = PrepareMockData();

            _progressTimer = new Timer();
            _progressTimer.Interval = 1000;
            _progressTimer.Tick += new EventHandler(_progressTimer_Tick);
            _progressTimer.Tag = 0;
            _progressTimer.Start();
        }

        /// <summary>
        /// Builds four items in display order; the last carries the error icon, so each cycle ends
        /// on a failure line.
        /// </summary>
        private List<ViewProgressItem> PrepareMockData()
        {
            List<ViewProgressItem> list = new List<ViewProgressItem>();

            ViewProgressItem item = new ViewProgressItem() { StatusIcon = ViewProgressItem.StatusIconE.Success, StatusMessage = "Connecting to your device..." };
            list.Add(item);
            
            item = new ViewProgressItem() { StatusIcon = ViewProgressItem.StatusIconE.Success, StatusMessage = "Waiting for you to enter this pairing code on your device..." };
            list.Add(item);
            
            item = new ViewProgressItem() { StatusIcon = ViewProgressItem.StatusIconE.Success, StatusMessage = "Finishing pairing..." };
            list.Add(item);
            
            item = new ViewProgressItem() { StatusIcon = ViewProgressItem.StatusIconE.Error, StatusMessage = "Error: Device not supported" };
            list.Add(item);

            return list;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.viewProgessItem1 = new ZALRIRO.UI.ViewProgressItem();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.viewProgessItem2 = new ZALRIRO.UI.ViewProgressItem();
            this.viewProgessItem3 = new ZALRIRO.UI.ViewProgressItem();
            this.viewProgessItem4 = new ZALRIRO.UI.ViewProgressItem();
            this.viewDeviceShort1 = new ZALRIRO.UI.ViewDeviceBthPair();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblNote = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // viewProgessItem1
            // 
            this.viewProgessItem1.Location = new System.Drawing.Point(3, 3);
            this.viewProgessItem1.Name = "viewProgessItem1";
            this.viewProgessItem1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.viewProgessItem1.Size = new System.Drawing.Size(424, 25);
            this.viewProgessItem1.StatusIcon = ZALRIRO.UI.ViewProgressItem.StatusIconE.Success;
            this.viewProgessItem1.StatusMessage = "Connecting to your device...";
            this.viewProgessItem1.TabIndex = 7;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.viewProgessItem1);
            this.flowLayoutPanel1.Controls.Add(this.viewProgessItem2);
            this.flowLayoutPanel1.Controls.Add(this.viewProgessItem3);
            this.flowLayoutPanel1.Controls.Add(this.viewProgessItem4);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(6, 314);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(445, 148);
            this.flowLayoutPanel1.TabIndex = 18;
            // 
            // viewProgessItem2
            // 
            this.viewProgessItem2.Location = new System.Drawing.Point(3, 34);
            this.viewProgessItem2.Name = "viewProgessItem2";
            this.viewProgessItem2.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.viewProgessItem2.Size = new System.Drawing.Size(424, 25);
            this.viewProgessItem2.StatusIcon = ZALRIRO.UI.ViewProgressItem.StatusIconE.Success;
            this.viewProgessItem2.StatusMessage = "Waiting for you to enter this pairing code on your device...";
            this.viewProgessItem2.TabIndex = 8;
            // 
            // viewProgessItem3
            // 
            this.viewProgessItem3.Location = new System.Drawing.Point(3, 65);
            this.viewProgessItem3.Name = "viewProgessItem3";
            this.viewProgessItem3.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.viewProgessItem3.Size = new System.Drawing.Size(429, 25);
            this.viewProgessItem3.StatusIcon = ZALRIRO.UI.ViewProgressItem.StatusIconE.Success;
            this.viewProgessItem3.StatusMessage = "Finishing pairing...";
            this.viewProgessItem3.TabIndex = 9;
            // 
            // viewProgessItem4
            // 
            this.viewProgessItem4.Location = new System.Drawing.Point(3, 96);
            this.viewProgessItem4.Name = "viewProgessItem4";
            this.viewProgessItem4.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.viewProgessItem4.Size = new System.Drawing.Size(400, 25);
            this.viewProgessItem4.StatusIcon = ZALRIRO.UI.ViewProgressItem.StatusIconE.Error;
            this.viewProgessItem4.StatusMessage = "Error: Device not supported";
            this.viewProgessItem4.TabIndex = 10;
            // 
            // viewDeviceShort1
            // 
            this.viewDeviceShort1.BackColor = System.Drawing.Color.White;
            this.viewDeviceShort1.Location = new System.Drawing.Point(1, 2);
            this.viewDeviceShort1.Name = "viewDeviceShort1";
            this.viewDeviceShort1.Size = new System.Drawing.Size(456, 202);
            this.viewDeviceShort1.TabIndex = 15;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(20, 219);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(343, 23);
            this.label1.TabIndex = 14;
            this.label1.Text = "Type pairing code";
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 27.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.textBox1.Location = new System.Drawing.Point(24, 245);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(171, 49);
            this.textBox1.TabIndex = 19;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.lblNote);
            this.flowLayoutPanel2.Controls.Add(this.label3);
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(210, 245);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(247, 61);
            this.flowLayoutPanel2.TabIndex = 20;
            // 
            // lblNote
            // 
            this.lblNote.AutoSize = true;
            this.lblNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblNote.Location = new System.Drawing.Point(3, 0);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(38, 13);
            this.lblNote.TabIndex = 10;
            this.lblNote.Text = "Note:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 23);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(239, 26);
            this.label3.TabIndex = 11;
            this.label3.Text = "After you type this code, you might need to press Enter, OK or a similar button o" +
                "n your device";
            // 
            // ViewBthPairManualCode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.flowLayoutPanel2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.viewDeviceShort1);
            this.Controls.Add(this.label1);
            this.Name = "ViewBthPairManualCode";
            this.Size = new System.Drawing.Size(457, 468);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
