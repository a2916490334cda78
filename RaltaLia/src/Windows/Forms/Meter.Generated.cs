/*
 * Builds the meter's eight child controls at a 115 by 115 layout, wires their click, drag and
 * mouse events to handlers in the other part of the class, and releases the designer container on
 * disposal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
	partial class Meter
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
			// Runs after the container is released and on both the disposing and finalizer paths,
			// so the base control always gets its own cleanup.
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.fctButton = new LVButton();
			this.analogDisplayLabel = new LVLabel();
			this.digitalDisplayLabel = new LVLabel();
			this.modeButton = new LVButton();
			this.tagCheckBox = new LVCheckBox();
			this.unitsButton = new LVButton();
			this.analogMeterPanel = new RaltaLia.Windows.Forms.AnalogMeterPanel();
			this.descTextBox = new LVTextBox();
			this.SuspendLayout();
			// 
			// fctButton
			// 
			this.fctButton.AutoEllipsis = true;
			this.fctButton.Location = new System.Drawing.Point(27, 9);
			this.fctButton.Name = "fctButton";
			this.fctButton.Size = new System.Drawing.Size(75, 23);
			this.fctButton.TabIndex = 9;
			this.fctButton.Text = "lvButton1";
			this.fctButton.UseVisualStyleBackColor = true;
			this.fctButton.Visible = false;
			this.fctButton.Click += new System.EventHandler(this.OnFunctionClick);
			// 
			// analogDisplayLabel
			// 
			this.analogDisplayLabel.AllowDrop = true;
			this.analogDisplayLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.analogDisplayLabel.BackColor = System.Drawing.Color.Green;
			this.analogDisplayLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.analogDisplayLabel.Enabled = false;
			this.analogDisplayLabel.Font = new System.Drawing.Font("LcdD", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.analogDisplayLabel.ForeColor = System.Drawing.Color.Lime;
			this.analogDisplayLabel.Location = new System.Drawing.Point(27, 67);
			this.analogDisplayLabel.Name = "analogDisplayLabel";
			this.analogDisplayLabel.Size = new System.Drawing.Size(60, 19);
			this.analogDisplayLabel.TabIndex = 7;
			this.analogDisplayLabel.Text = "-220.0";
			this.analogDisplayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.analogDisplayLabel.Visible = false;
			this.analogDisplayLabel.Click += new System.EventHandler(this.OnAnalogDisplayClick);
			this.analogDisplayLabel.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnControlDragDrop);
			this.analogDisplayLabel.DragOver += new System.Windows.Forms.DragEventHandler(this.OnControlDragOver);
			this.analogDisplayLabel.DragLeave += new System.EventHandler(this.OnControlDragLeave);
			this.analogDisplayLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseDown);
			this.analogDisplayLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
			// 
			// digitalDisplayLabel
			// 
			this.digitalDisplayLabel.AllowDrop = true;
			this.digitalDisplayLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.digitalDisplayLabel.BackColor = System.Drawing.Color.Green;
			this.digitalDisplayLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.digitalDisplayLabel.Font = new System.Drawing.Font("LcdD", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.digitalDisplayLabel.ForeColor = System.Drawing.Color.Lime;
			this.digitalDisplayLabel.Location = new System.Drawing.Point(6, 35);
			this.digitalDisplayLabel.Name = "digitalDisplayLabel";
			this.digitalDisplayLabel.Size = new System.Drawing.Size(99, 40);
			this.digitalDisplayLabel.TabIndex = 8;
			this.digitalDisplayLabel.Text = "-220.0";
			this.digitalDisplayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.digitalDisplayLabel.Click += new System.EventHandler(this.OnDigitalDisplayClick);
			this.digitalDisplayLabel.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnControlDragDrop);
			this.digitalDisplayLabel.DragOver += new System.Windows.Forms.DragEventHandler(this.OnControlDragOver);
			this.digitalDisplayLabel.DragLeave += new System.EventHandler(this.OnControlDragLeave);
			this.digitalDisplayLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseDown);
			this.digitalDisplayLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
			// 
			// modeButton
			// 
			this.modeButton.AllowDrop = true;
			this.modeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.modeButton.Location = new System.Drawing.Point(-1, 89);
			this.modeButton.Name = "modeButton";
			this.modeButton.Size = new System.Drawing.Size(47, 22);
			this.modeButton.TabIndex = 1;
			this.modeButton.Tag = "Meter.Mode";
			this.modeButton.Text = "THD 1";
			this.modeButton.UseVisualStyleBackColor = true;
			this.modeButton.Click += new System.EventHandler(this.OnModeClick);
			this.modeButton.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnControlDragDrop);
			this.modeButton.DragOver += new System.Windows.Forms.DragEventHandler(this.OnControlDragOver);
			this.modeButton.DragLeave += new System.EventHandler(this.OnControlDragLeave);
			this.modeButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseDown);
			this.modeButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
			this.modeButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnModeMouseUp);
			// 
			// tagCheckBox
			// 
			this.tagCheckBox.AllowDrop = true;
			this.tagCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
			this.tagCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tagCheckBox.Location = new System.Drawing.Point(-1, 0);
			this.tagCheckBox.Name = "tagCheckBox";
			this.tagCheckBox.Size = new System.Drawing.Size(43, 22);
			this.tagCheckBox.TabIndex = 3;
			this.tagCheckBox.Text = "PQS2";
			this.tagCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.tagCheckBox.UseVisualStyleBackColor = true;
			this.tagCheckBox.Click += new System.EventHandler(this.OnTagClick);
			this.tagCheckBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnControlDragDrop);
			this.tagCheckBox.DragOver += new System.Windows.Forms.DragEventHandler(this.OnControlDragOver);
			this.tagCheckBox.DragLeave += new System.EventHandler(this.OnControlDragLeave);
			this.tagCheckBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseDown);
			this.tagCheckBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
			this.tagCheckBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			// 
			// unitsButton
			// 
			this.unitsButton.AllowDrop = true;
			this.unitsButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.unitsButton.Location = new System.Drawing.Point(45, 89);
			this.unitsButton.Name = "unitsButton";
			this.unitsButton.Size = new System.Drawing.Size(67, 22);
			this.unitsButton.TabIndex = 2;
			this.unitsButton.Text = "5000 r/min";
			this.unitsButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.unitsButton.UseVisualStyleBackColor = true;
			this.unitsButton.Click += new System.EventHandler(this.OnUnitClick);
			this.unitsButton.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnControlDragDrop);
			this.unitsButton.DragOver += new System.Windows.Forms.DragEventHandler(this.OnControlDragOver);
			this.unitsButton.DragLeave += new System.EventHandler(this.OnControlDragLeave);
			this.unitsButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseDown);
			this.unitsButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
			this.unitsButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			// 
			// analogMeterPanel
			// 
			this.analogMeterPanel.AllowDrop = true;
			this.analogMeterPanel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.analogMeterPanel.BackColor = System.Drawing.Color.White;
			this.analogMeterPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.analogMeterPanel.Enabled = false;
			this.analogMeterPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.analogMeterPanel.ForeColor = System.Drawing.Color.Gray;
			this.analogMeterPanel.Location = new System.Drawing.Point(6, 24);
			this.analogMeterPanel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.analogMeterPanel.Max = 100D;
			this.analogMeterPanel.Min = -100D;
			this.analogMeterPanel.Name = "analogMeterPanel";
			this.analogMeterPanel.NeedleColor = System.Drawing.Color.Black;
			this.analogMeterPanel.ScaleMax = 100D;
			this.analogMeterPanel.ScaleMin = 0D;
			this.analogMeterPanel.ShowCeterTag = true;
			this.analogMeterPanel.ShowMaxTag = true;
			this.analogMeterPanel.ShowMinTag = true;
			this.analogMeterPanel.ShowNeedle = true;
			this.analogMeterPanel.ShowSymbols = false;
			this.analogMeterPanel.Size = new System.Drawing.Size(99, 54);
			this.analogMeterPanel.TabIndex = 6;
			this.analogMeterPanel.UnitsTag = "%";
			this.analogMeterPanel.Value = 0D;
			this.analogMeterPanel.Visible = false;
			this.analogMeterPanel.Click += new System.EventHandler(this.OnAnalogMeterClick);
			this.analogMeterPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnControlDragDrop);
			this.analogMeterPanel.DragOver += new System.Windows.Forms.DragEventHandler(this.OnControlDragOver);
			this.analogMeterPanel.DragLeave += new System.EventHandler(this.OnControlDragLeave);
			this.analogMeterPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseDown);
			this.analogMeterPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
			// 
			// descTextBox
			// 
			this.descTextBox.AllowDrop = true;
			this.descTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.descTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.descTextBox.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.descTextBox.Location = new System.Drawing.Point(41, 1);
			this.descTextBox.Name = "descTextBox";
			this.descTextBox.ReadOnly = true;
			this.descTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.descTextBox.Size = new System.Drawing.Size(70, 20);
			this.descTextBox.TabIndex = 5;
			this.descTextBox.Text = "PQS1 (E1,I1)";
			this.descTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.descTextBox.WordWrap = false;
			this.descTextBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnControlDragDrop);
			this.descTextBox.DragOver += new System.Windows.Forms.DragEventHandler(this.OnControlDragOver);
			this.descTextBox.DragLeave += new System.EventHandler(this.OnControlDragLeave);
			this.descTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnDescKeyDown);
			this.descTextBox.Leave += new System.EventHandler(this.OnDescFocusLeave);
			this.descTextBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnDescMouseDown);
			// 
			// Meter
			// 
			this.AllowDrop = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Controls.Add(this.fctButton);
			this.Controls.Add(this.analogDisplayLabel);
			this.Controls.Add(this.digitalDisplayLabel);
			this.Controls.Add(this.modeButton);
			this.Controls.Add(this.descTextBox);
			this.Controls.Add(this.tagCheckBox);
			this.Controls.Add(this.unitsButton);
			this.Controls.Add(this.analogMeterPanel);
			this.Name = "Meter";
			this.Size = new System.Drawing.Size(115, 115);
			this.Click += new System.EventHandler(this.OnClick);
			this.Resize += new System.EventHandler(this.OnResize);
			this.ResumeLayout(false);
			this.PerformLayout();
		}


		#endregion

		private LVButton modeButton;
		private LVButton unitsButton;
		private LVCheckBox tagCheckBox;
		private RaltaLia.Windows.Forms.AnalogMeterPanel analogMeterPanel;
		private LVLabel analogDisplayLabel;
		private LVLabel digitalDisplayLabel;
		private LVButton fctButton;
		private LVTextBox descTextBox;
	}
}
