namespace PM
{
    partial class FormPM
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
            this.buttonQuotes = new System.Windows.Forms.Button();
            this.buttonQuotesMSN = new System.Windows.Forms.Button();
            this.buttonQuotesYF = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonQuotes
            // 
            this.buttonQuotes.Location = new System.Drawing.Point(12, 12);
            this.buttonQuotes.Name = "buttonQuotes";
            this.buttonQuotes.Size = new System.Drawing.Size(160, 23);
            this.buttonQuotes.TabIndex = 0;
            this.buttonQuotes.Text = "Yahoo quotes";
            this.buttonQuotes.UseVisualStyleBackColor = true;
            this.buttonQuotes.Click += new System.EventHandler(this.buttonQuotes_Click);
            // 
            // buttonQuotesMSN
            // 
            this.buttonQuotesMSN.Location = new System.Drawing.Point(12, 41);
            this.buttonQuotesMSN.Name = "buttonQuotesMSN";
            this.buttonQuotesMSN.Size = new System.Drawing.Size(160, 23);
            this.buttonQuotesMSN.TabIndex = 1;
            this.buttonQuotesMSN.Text = "MSN quotes";
            this.buttonQuotesMSN.UseVisualStyleBackColor = true;
            this.buttonQuotesMSN.Click += new System.EventHandler(this.buttonQuotesMSN_Click);
            // 
            // buttonQuotesYF
            // 
            this.buttonQuotesYF.Location = new System.Drawing.Point(12, 70);
            this.buttonQuotesYF.Name = "buttonQuotesYF";
            this.buttonQuotesYF.Size = new System.Drawing.Size(160, 23);
            this.buttonQuotesYF.TabIndex = 2;
            this.buttonQuotesYF.Text = "Yahoo portfolio";
            this.buttonQuotesYF.UseVisualStyleBackColor = true;
            this.buttonQuotesYF.Click += new System.EventHandler(this.buttonQuotesYF_Click);
            // 
            // FormPM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(184, 105);
            this.Controls.Add(this.buttonQuotes);
            this.Controls.Add(this.buttonQuotesMSN);
            this.Controls.Add(this.buttonQuotesYF);
            this.Name = "FormPM";
            this.Text = "PM";
            this.Shown += new System.EventHandler(this.FormPM_Shown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonQuotes;
        private System.Windows.Forms.Button buttonQuotesMSN;
        private System.Windows.Forms.Button buttonQuotesYF;
    }
}
