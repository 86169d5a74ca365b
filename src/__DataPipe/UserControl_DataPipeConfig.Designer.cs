using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace __DataPipe
{
    partial class DataPipeConfigForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(171, 181);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 3;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(252, 181);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 4;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // DataPipeConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(499, 211);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataPipeConfigForm";
            this.Text = "DataPipe Config";
            this.ResumeLayout(false);

        }

        #endregion

        private Button button_OK;
        private Button button_Cancel;
    }
}

namespace __DataPipe
{
    partial class UserControl_DataPipeConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.groupBox_Send = new System.Windows.Forms.GroupBox();
            this.button_SendEnableDisable = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox_SendTTL = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_SendPort = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_SendIPAddress = new System.Windows.Forms.TextBox();
            this.groupBox_Receive = new System.Windows.Forms.GroupBox();
            this.button_ReceiveEnableDisable = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox_ReceivePort = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBox_ReceiveIPAddress = new System.Windows.Forms.TextBox();
            this.groupBox_Send.SuspendLayout();
            this.groupBox_Receive.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_Send
            // 
            this.groupBox_Send.Controls.Add(this.button_SendEnableDisable);
            this.groupBox_Send.Controls.Add(this.label3);
            this.groupBox_Send.Controls.Add(this.textBox_SendTTL);
            this.groupBox_Send.Controls.Add(this.label2);
            this.groupBox_Send.Controls.Add(this.textBox_SendPort);
            this.groupBox_Send.Controls.Add(this.label1);
            this.groupBox_Send.Controls.Add(this.textBox_SendIPAddress);
            this.groupBox_Send.Location = new System.Drawing.Point(11, 9);
            this.groupBox_Send.Name = "groupBox_Send";
            this.groupBox_Send.Size = new System.Drawing.Size(471, 67);
            this.groupBox_Send.TabIndex = 0;
            this.groupBox_Send.TabStop = false;
            this.groupBox_Send.Text = "Send";
            // 
            // button_SendEnableDisable
            // 
            this.button_SendEnableDisable.Location = new System.Drawing.Point(12, 22);
            this.button_SendEnableDisable.Name = "button_SendEnableDisable";
            this.button_SendEnableDisable.Size = new System.Drawing.Size(78, 32);
            this.button_SendEnableDisable.TabIndex = 6;
            this.button_SendEnableDisable.Text = "Enable";
            this.button_SendEnableDisable.UseVisualStyleBackColor = true;
            this.button_SendEnableDisable.Click += new System.EventHandler(this.button_SendEnableDisable_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(378, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(27, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "TTL";
            // 
            // textBox_SendTTL
            // 
            this.textBox_SendTTL.Location = new System.Drawing.Point(381, 34);
            this.textBox_SendTTL.Name = "textBox_SendTTL";
            this.textBox_SendTTL.Size = new System.Drawing.Size(79, 20);
            this.textBox_SendTTL.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(293, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(26, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Port";
            // 
            // textBox_SendPort
            // 
            this.textBox_SendPort.Location = new System.Drawing.Point(296, 34);
            this.textBox_SendPort.Name = "textBox_SendPort";
            this.textBox_SendPort.Size = new System.Drawing.Size(79, 20);
            this.textBox_SendPort.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(97, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(117, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "IP Address / Hostname";
            // 
            // textBox_SendIPAddress
            // 
            this.textBox_SendIPAddress.Location = new System.Drawing.Point(100, 34);
            this.textBox_SendIPAddress.Name = "textBox_SendIPAddress";
            this.textBox_SendIPAddress.Size = new System.Drawing.Size(190, 20);
            this.textBox_SendIPAddress.TabIndex = 0;
            // 
            // groupBox_Receive
            // 
            this.groupBox_Receive.Controls.Add(this.button_ReceiveEnableDisable);
            this.groupBox_Receive.Controls.Add(this.label4);
            this.groupBox_Receive.Controls.Add(this.textBox_ReceivePort);
            this.groupBox_Receive.Controls.Add(this.label5);
            this.groupBox_Receive.Controls.Add(this.textBox_ReceiveIPAddress);
            this.groupBox_Receive.Location = new System.Drawing.Point(11, 82);
            this.groupBox_Receive.Name = "groupBox_Receive";
            this.groupBox_Receive.Size = new System.Drawing.Size(471, 67);
            this.groupBox_Receive.TabIndex = 1;
            this.groupBox_Receive.TabStop = false;
            this.groupBox_Receive.Text = "Receive";
            // 
            // button_ReceiveEnableDisable
            // 
            this.button_ReceiveEnableDisable.Location = new System.Drawing.Point(12, 19);
            this.button_ReceiveEnableDisable.Name = "button_ReceiveEnableDisable";
            this.button_ReceiveEnableDisable.Size = new System.Drawing.Size(78, 32);
            this.button_ReceiveEnableDisable.TabIndex = 7;
            this.button_ReceiveEnableDisable.Text = "Enable";
            this.button_ReceiveEnableDisable.UseVisualStyleBackColor = true;
            this.button_ReceiveEnableDisable.Click += new System.EventHandler(this.button_ReceiveEnableDisable_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(293, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(26, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Port";
            // 
            // textBox_ReceivePort
            // 
            this.textBox_ReceivePort.Location = new System.Drawing.Point(296, 32);
            this.textBox_ReceivePort.Name = "textBox_ReceivePort";
            this.textBox_ReceivePort.Size = new System.Drawing.Size(79, 20);
            this.textBox_ReceivePort.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(97, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(117, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "IP Address / Hostname";
            // 
            // textBox_ReceiveIPAddress
            // 
            this.textBox_ReceiveIPAddress.Location = new System.Drawing.Point(100, 32);
            this.textBox_ReceiveIPAddress.Name = "textBox_ReceiveIPAddress";
            this.textBox_ReceiveIPAddress.Size = new System.Drawing.Size(190, 20);
            this.textBox_ReceiveIPAddress.TabIndex = 4;
            // 
            // UserControl_DataPipeConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox_Receive);
            this.Controls.Add(this.groupBox_Send);
            this.Name = "UserControl_DataPipeConfig";
            this.Size = new System.Drawing.Size(494, 161);
            this.groupBox_Send.ResumeLayout(false);
            this.groupBox_Send.PerformLayout();
            this.groupBox_Receive.ResumeLayout(false);
            this.groupBox_Receive.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private GroupBox groupBox_Send;
        private Label label2;
        public TextBox textBox_SendPort;
        private Label label1;
        public TextBox textBox_SendIPAddress;
        private GroupBox groupBox_Receive;
        private Label label3;
        public TextBox textBox_SendTTL;
        private Label label4;
        public TextBox textBox_ReceivePort;
        private Label label5;
        public TextBox textBox_ReceiveIPAddress;
        private Button button_SendEnableDisable;
        private Button button_ReceiveEnableDisable;
    }
}
