/*
 * Static helpers on Form1 take WinForms objects typed as object, cast them to a concrete control,
 * collection or style type, and then set one property, attach one event handler, return a
 * collection, or return a named color. The helpers share no state and do not depend on each other,
 * except that a collection returned by one getter can be passed to the matching AddRange helper.
 * Because every parameter is object, types are checked only at run time. A wrong type throws
 * InvalidCastException, and a null target throws NullReferenceException when the member is
 * accessed. Two nested model classes hold a pair of DataTables and a set of user flags with
 * constructor defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Newtonsoft.Json;
using VelnoVik;

namespace VelnoVik
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The cast to DataGridView happens at run time, so any other control type throws
        /// InvalidCastException, and a null grid throws NullReferenceException on the assignment;
        /// every helper below follows this pattern.
        /// </summary>
        internal static void SetGridAllowAddRows(object grid, bool value)
        {
            ((DataGridView)grid).AllowUserToAddRows = value;
        }

        /// <summary>
        /// When false, the user cannot remove rows with the Delete key, but code can still remove
        /// them.
        /// </summary>
        internal static void SetGridAllowDeleteRows(object grid, bool value)
        {
            ((DataGridView)grid).AllowUserToDeleteRows = value;
        }

        internal static Color GetLightBlue()
        {
            // Returns a fixed named color, so the result is the same on every call.
            return Color.LightBlue;
        }

        /// <summary>
        /// The style must be a DataGridViewCellStyle; this sets only BackColor and leaves the
        /// style's other settings unchanged.
        /// </summary>
        internal static void SetCellStyleBackColor(object style, Color value)
        {
            ((DataGridViewCellStyle)style).BackColor = value;
        }

        /// <summary>
        /// Alternating rows are the odd-indexed ones (1, 3, 5…), and they use this style on top of
        /// the default cell style.
        /// </summary>
        internal static void SetGridAlternatingCellStyle(object grid, object style)
        {
            ((DataGridView)grid).AlternatingRowsDefaultCellStyle = (DataGridViewCellStyle)style;
        }

        internal static void SetGridColumnHeaderSizeMode(object grid, DataGridViewColumnHeadersHeightSizeMode value)
        {
            ((DataGridView)grid).ColumnHeadersHeightSizeMode = value;
        }

        /// <summary>
        /// Returns the grid's live column collection as object, so it can be passed straight to
        /// AddGridColumns.
        /// </summary>
        internal static object GetGridColumns(object grid)
        {
            return ((DataGridView)grid).Columns;
        }

        /// <summary>
        /// The range must be an actual DataGridViewColumn[] array; a List holding columns still
        /// fails the cast. Columns are added in array order, which sets their default display
        /// order.
        /// </summary>
        internal static void AddGridColumns(object columns, object range)
        {
            ((DataGridViewColumnCollection)columns).AddRange((DataGridViewColumn[])range);
        }

        /// <summary>
        /// With span 2, the control covers its own column and the next one in the panel's grid.
        /// </summary>
        internal static void SetPanelColumnSpan(object panel, object control, int span)
        {
            ((TableLayoutPanel)panel).SetColumnSpan((Control)control, span);
        }

        internal static void SetControlContextMenu(object control, object menu)
        {
            ((Control)control).ContextMenuStrip = (ContextMenuStrip)menu;
        }

        internal static void SetGridMultiSelect(object grid, bool value)
        {
            ((DataGridView)grid).MultiSelect = value;
        }

        internal static void SetGridReadOnly(object grid, bool value)
        {
            ((DataGridView)grid).ReadOnly = value;
        }

        internal static void SetGridRowHeadersVisible(object grid, bool value)
        {
            ((DataGridView)grid).RowHeadersVisible = value;
        }

        internal static void SetGridSelectionMode(object grid, DataGridViewSelectionMode value)
        {
            ((DataGridView)grid).SelectionMode = value;
        }

        /// <summary>
        /// Uses +=, so calling this twice with the same handler makes it run twice per click. The
        /// handler must be a DataGridViewCellEventHandler delegate, not merely a method with a
        /// matching signature.
        /// </summary>
        internal static void AddGridCellClickHandler(object grid, object handler)
        {
            ((DataGridView)grid).CellClick += (DataGridViewCellEventHandler)handler;
        }

        internal static void SetColumnAutoSizeMode(object column, DataGridViewAutoSizeColumnMode value)
        {
            ((DataGridViewColumn)column).AutoSizeMode = value;
        }

        /// <summary>
        /// DataPropertyName names the member of the bound data source, such as a DataTable column,
        /// whose values fill this column.
        /// </summary>
        internal static void SetColumnDataProperty(object column, object value)
        {
            ((DataGridViewColumn)column).DataPropertyName = (string)value;
        }

        internal static void SetColumnHeaderText(object column, object value)
        {
            ((DataGridViewColumn)column).HeaderText = (string)value;
        }

        internal static void SetColumnName(object column, object value)
        {
            ((DataGridViewColumn)column).Name = (string)value;
        }

        /// <summary>
        /// DataGridViewBand is the base of both rows and columns, so this accepts either.
        /// </summary>
        internal static void SetBandReadOnly(object band, bool value)
        {
            ((DataGridViewBand)band).ReadOnly = value;
        }

        /// <summary>
        /// This cast requires a text box column, while SetColumnSortMode accepts any column type.
        /// </summary>
        internal static void SetTextColumnSortMode(object column, DataGridViewColumnSortMode value)
        {
            ((DataGridViewTextBoxColumn)column).SortMode = value;
        }

        /// <summary>
        /// Returns the live item collection for use with AddToolStripItems.
        /// </summary>
        internal static object GetToolStripItems(object toolStrip)
        {
            return ((ToolStrip)toolStrip).Items;
        }

        /// <summary>
        /// The range must be a ToolStripItem[] array, and items are appended in array order.
        /// </summary>
        internal static void AddToolStripItems(object items, object range)
        {
            ((ToolStripItemCollection)items).AddRange((ToolStripItem[])range);
        }

        internal static void SetToolStripItemName(object item, object value)
        {
            ((ToolStripItem)item).Name = (string)value;
        }

        internal static void SetToolStripItemSize(object item, Size value)
        {
            ((ToolStripItem)item).Size = value;
        }

        /// <summary>
        /// Subscribes with +=, so repeated calls stack handlers.
        /// </summary>
        internal static void AddToolStripItemClickHandler(object item, object handler)
        {
            ((ToolStripItem)item).Click += (EventHandler)handler;
        }

        internal static void SetButtonFlatStyle(object button, FlatStyle value)
        {
            ((ButtonBase)button).FlatStyle = value;
        }

        internal static void SetControlForeColor(object control, Color value)
        {
            ((Control)control).ForeColor = value;
        }

        internal static Color GetDodgerBlue()
        {
            return Color.DodgerBlue;
        }

        /// <summary>
        /// ItemHeight is in pixels and sets the height of each item in the list.
        /// </summary>
        internal static void SetComboItemHeight(object comboBox, int value)
        {
            ((ComboBox)comboBox).ItemHeight = value;
        }

        /// <summary>
        /// CheckAlign sets where the check box square sits relative to the text.
        /// </summary>
        internal static void SetCheckBoxAlignment(object checkBox, ContentAlignment value)
        {
            ((CheckBox)checkBox).CheckAlign = value;
        }

        internal static Color GetWhiteSmoke()
        {
            return Color.WhiteSmoke;
        }

        internal static void SetPanelBorderStyle(object panel, BorderStyle value)
        {
            ((Panel)panel).BorderStyle = value;
        }

        internal static void SetPanelTabStop(object panel, bool value)
        {
            ((Panel)panel).TabStop = value;
        }

        /// <summary>
        /// Paint handlers run each time the control redraws, not once.
        /// </summary>
        internal static void AddControlPaintHandler(object control, object handler)
        {
            ((Control)control).Paint += (PaintEventHandler)handler;
        }

        internal static void SetCheckedListCheckOnClick(object listBox, bool value)
        {
            ((CheckedListBox)listBox).CheckOnClick = value;
        }

        internal static void AddControlTextChangedHandler(object control, object handler)
        {
            ((Control)control).TextChanged += (EventHandler)handler;
        }

        internal static void SetPictureSizeMode(object pictureBox, PictureBoxSizeMode value)
        {
            ((PictureBox)pictureBox).SizeMode = value;
        }

        internal static void SetPictureTabIndex(object pictureBox, int value)
        {
            ((PictureBox)pictureBox).TabIndex = value;
        }

        internal static void SetPictureTabStop(object pictureBox, bool value)
        {
            ((PictureBox)pictureBox).TabStop = value;
        }

        internal static void SetBandVisible(object band, bool value)
        {
            ((DataGridViewBand)band).Visible = value;
        }

        internal static void SetBandResizable(object band, DataGridViewTriState value)
        {
            ((DataGridViewBand)band).Resizable = value;
        }

        internal static void SetControlAutoSize(object control, bool value)
        {
            ((Control)control).AutoSize = value;
        }

        /// <summary>
        /// The character '\0' shows the text as typed; any other character masks each typed
        /// character.
        /// </summary>
        internal static void SetTextBoxPasswordChar(object textBox, char value)
        {
            ((TextBox)textBox).PasswordChar = value;
        }

        internal static Color GetIndianRed()
        {
            return Color.IndianRed;
        }

        /// <summary>
        /// Returns the button's FlatButtonAppearance as object, for use with
        /// SetFlatAppearanceBorderSize.
        /// </summary>
        internal static object GetFlatAppearance(object button)
        {
            return ((ButtonBase)button).FlatAppearance;
        }

        /// <summary>
        /// BorderSize only has a visible effect when the button's FlatStyle is Flat; a value of 0
        /// draws no border.
        /// </summary>
        internal static void SetFlatAppearanceBorderSize(object appearance, int value)
        {
            ((FlatButtonAppearance)appearance).BorderSize = value;
        }

        internal static void AddCheckBoxCheckedChangedHandler(object checkBox, object handler)
        {
            ((CheckBox)checkBox).CheckedChanged += (EventHandler)handler;
        }

        internal static Color GetOliveDrab()
        {
            return Color.OliveDrab;
        }

        internal static Color GetDarkSlateGray()
        {
            return Color.DarkSlateGray;
        }

        /// <summary>
        /// CellContentClick fires only when the cell's content, such as a link or button, is
        /// clicked, whereas CellClick fires anywhere in the cell.
        /// </summary>
        internal static void AddGridCellContentClickHandler(object grid, object handler)
        {
            ((DataGridView)grid).CellContentClick += (DataGridViewCellEventHandler)handler;
        }

        internal static void SetColumnSortMode(object column, DataGridViewColumnSortMode value)
        {
            ((DataGridViewColumn)column).SortMode = value;
        }

        /// <summary>
        /// Anchor fixes distances to the chosen parent edges; anchoring both left and right
        /// stretches the control when the parent widens.
        /// </summary>
        internal static void SetControlAnchor(object control, AnchorStyles value)
        {
            ((Control)control).Anchor = value;
        }

        internal static void SetTextBoxBaseMaxLength(object textBox, int value)
        {
            ((TextBoxBase)textBox).MaxLength = value;
        }

        internal static void SetTextBoxBaseMultiline(object textBox, bool value)
        {
            ((TextBoxBase)textBox).Multiline = value;
        }

        /// <summary>
        /// Returns the sub-item collection of a menu or drop-down item, which can then be filled
        /// with AddToolStripItems.
        /// </summary>
        internal static object GetDropDownItems(object item)
        {
            return ((ToolStripDropDownItem)item).DropDownItems;
        }

        internal static object GetResourceObject(object resources, object name)
        {
            // ResourceManager.GetObject returns null when no resource has this name. The caller
            // then casts the result to Image or Icon, and a resource of another type throws at
            // that cast.
            return ((ResourceManager)resources).GetObject((string)name);
        }

        internal static void SetToolStripItemImage(object item, object image)
        {
            ((ToolStripItem)item).Image = (Image)image;
        }

        /// <summary>
        /// Used as a transparent color, Magenta pixels in an item's image are drawn see-through.
        /// </summary>
        internal static Color GetMagenta()
        {
            return Color.Magenta;
        }

        internal static void SetToolStripItemImageTransparentColor(object item, Color value)
        {
            ((ToolStripItem)item).ImageTransparentColor = value;
        }

        internal static void AddSplitButtonClickHandler(object button, object handler)
        {
            ((ToolStripSplitButton)button).ButtonClick += (EventHandler)handler;
        }

        internal static void SetButtonTextAlign(object button, ContentAlignment value)
        {
            ((ButtonBase)button).TextAlign = value;
        }

        /// <summary>
        /// AutoScaleDimensions records the font or DPI size the layout was designed for. At run
        /// time it is compared with the current size to scale the form.
        /// </summary>
        internal static void SetContainerAutoScaleDimensions(object container, SizeF value)
        {
            ((ContainerControl)container).AutoScaleDimensions = value;
        }

        internal static void SetContainerAutoScaleMode(object container, AutoScaleMode value)
        {
            ((ContainerControl)container).AutoScaleMode = value;
        }

        internal static void SetFormClientSize(object form, Size value)
        {
            ((Form)form).ClientSize = value;
        }

        internal static object GetControlControls(object control)
        {
            // Returns the control's child collection, typed as object.
            return ((Control)control).Controls;
        }

        internal static void SetFormIcon2(object form, object icon)
        {
            ((Form)form).Icon = (Icon)icon;
        }

        internal static void SetFormMargin(object form, Padding value)
        {
            ((Form)form).Margin = value;
        }

        internal static void SetControlName(object control, object value)
        {
            ((Control)control).Name = (string)value;
        }

        internal static void AddFormActivatedHandler(object form, object handler)
        {
            ((Form)form).Activated += (EventHandler)handler;
        }

        internal static void AddFormLoadHandler(object form, object handler)
        {
            ((Form)form).Load += (EventHandler)handler;
        }

        /// <summary>
        /// ResumeLayout(true) runs any pending layout at once, while false only lifts the
        /// suspension.
        /// </summary>
        internal static void ResumeControlLayout(object control, bool performLayout)
        {
            ((Control)control).ResumeLayout(performLayout);
        }

        /// <summary>
        /// EndInit ends a BeginInit batch; the component must implement ISupportInitialize, as
        /// DataGridView and PictureBox do.
        /// </summary>
        internal static void EndSupportInit(object component)
        {
            ((ISupportInitialize)component).EndInit();
        }

        internal static void PerformControlLayout(object control)
        {
            ((Control)control).PerformLayout();
        }

        /// <summary>
        /// Makes the same ResumeLayout call with the given flag.
        /// </summary>
        internal static void ResumeControlLayoutOnce(object control, bool performLayout)
        {
            ((Control)control).ResumeLayout(performLayout);
        }

        /// <summary>
        /// Forces the control to lay out its children now, whether or not layout was suspended.
        /// </summary>
        internal static void PerformControlLayoutRefresh(object control)
        {
            ((Control)control).PerformLayout();
        }

        private partial class ReportTables
        {
            /// <summary>
            /// QBaslik and QDetay are null until assigned, since the auto-properties have no
            /// initializer.
            /// </summary>
            public DataTable QBaslik  {  get; set; }
            public DataTable QDetay { get; set; }
        }

		/// <summary>
		/// Holds per-user permission flags and display settings; the constructor sets every member.
		/// </summary>
		public class UserAutModel
        {
			public bool Add { get; set; }
			public bool Delete { get; set; }
			public bool Edit { get; set; }
			public bool CRMAllAct { get; set; }
			public bool BuyPriceView { get; set; }
			public bool ActRemView { get; set; }
			public string Folder { get; set; }
			//#8715f4 gibi RGB...
			public string buttonhtmlcolor { get; set; } 
			public bool isCanDiscount { get; set; }
			public bool isAbleChangePrice { get; set; }

			/// <summary>
			/// A new instance allows every action except discounting and price changes, uses the
			/// button color "#ff0000", and has no Folder.
			/// </summary>
			public UserAutModel()
            {
				this.Add = true;
				this.Delete = true;
				this.Edit = true;
				this.CRMAllAct = true;
				this.BuyPriceView = true;
				this.ActRemView = true;
				this.Folder = null;
				// "#ff0000" is pure red in the #RRGGBB hex form the note above describes.
				this.buttonhtmlcolor = "#ff0000";
				// Both price flags start false while the other six flags start true, so a default
				// user can add, delete and edit but cannot discount or change prices until these
				// are set.
				this.isAbleChangePrice = false;
				this.isCanDiscount = false;
			}
        }
	}
}
