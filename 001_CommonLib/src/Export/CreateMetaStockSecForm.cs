/*
 * Dialog that adds a new security to a MetaStock data folder. The constructor fills the interval
 * list based on what is being exported. The OK handler then validates the name, appends a 53-byte
 * record to the folder's master file, updates the counts at the start of that file and asks the
 * MetaStock helper to create the matching data file. Validation and write errors are raised as
 * exceptions, caught in one handler and shown through ClientLogger, which leaves the dialog open.
 * The master file is closed in a finally block, so a failure partway through still releases it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;

using ClientLoader;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

using static SpbBSKnownLayer.Framework.AcrQuotationFactory;
using SpbBSKnownLayer.Resources;
using System.Text;

namespace CommonLib.Export
{
	/// <summary>
	/// Диалог создания новой бумаги в формате МетаСтока
	/// </summary>
	public class CreateMetaStockSecForm : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// Holds only MetastockIntervalItem entries. The OK handler casts SelectedItem to that
		/// type, and the editor style set in InitializeComponent blocks free text.
		/// </summary>
		DevExpress.XtraEditors.ComboBoxEdit _cbInterval;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
        /// <summary>
        /// Name of the new security; limited to 16 characters and checked against existing data
        /// files before anything is written.
        /// </summary>
        private TextEdit _teName;
		private SimpleButton _btnOK;
		SimpleButton _btnCancel;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Built from the folder passed to the constructor; supplies the folder path and the
		/// existing data files, and creates the new data file.
		/// </summary>
		private MetaStockHelper _metaStockHelper;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="msDir">Папка с файлами Метастока</param>
		/// <param name="exportUnit">Откуда выгружаются данные</param>
		/// <param name="selInterval">Выбранный период графика</param>
		public CreateMetaStockSecForm(string msDir, SelectMetaStockProp.ExportUnit exportUnit, IntervalType selInterval)
		{
			InitializeComponent();
			_metaStockHelper = new MetaStockHelper(msDir);

			// Quotations offer minute, hour and day and preselect the chart's interval. Deals
			// offer only ticks and lock the list. Any other export unit throws ArgumentException.
			switch(exportUnit)
			{
				case SelectMetaStockProp.ExportUnit.Quotations:
					_cbInterval.Enabled = true;
					_cbInterval.Properties.Items.Add(new MetastockIntervalItem(ResourceStrings.Instance.METASTOCK_INT_MINUTE, IntervalType.MINUTE1));
					_cbInterval.Properties.Items.Add(new MetastockIntervalItem(ResourceStrings.Instance.METASTOCK_INT_HOUR, IntervalType.HOUR1));
					_cbInterval.Properties.Items.Add(new MetastockIntervalItem(ResourceStrings.Instance.METASTOCK_INT_DAY, IntervalType.DAY1));
					// Indexes follow the order of the three Add calls above, e.g. HOUR1 selects
					// index 1; any other interval falls back to minute.
					if(selInterval == IntervalType.MINUTE1)
						_cbInterval.SelectedIndex = 0;
					else if(selInterval == IntervalType.HOUR1)
						_cbInterval.SelectedIndex = 1;
					else if(selInterval == IntervalType.DAY1)
						_cbInterval.SelectedIndex = 2;
					else
						_cbInterval.SelectedIndex = 0;
					break;

				case SelectMetaStockProp.ExportUnit.Deals :
					_cbInterval.Properties.Items.Add(new MetastockIntervalItem(ResourceStrings.Instance.METASTOCK_INT_TICKS, IntervalType.TICKS));
					_cbInterval.SelectedIndex = 0;
					_cbInterval.Enabled = false;
					break;

				default :
					throw new ArgumentException();
			}	
		}

		/// <summary>
		/// Disposes the designer container only when called from Dispose(), then lets the base form
		/// release its controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateMetaStockSecForm));
			this._cbInterval = new DevExpress.XtraEditors.ComboBoxEdit();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._teName = new DevExpress.XtraEditors.TextEdit();
			this._btnOK = new DevExpress.XtraEditors.SimpleButton();
			this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this._cbInterval.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._teName.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// _cbInterval
			// 
			resources.ApplyResources(this._cbInterval, "_cbInterval");
			this._cbInterval.Name = "_cbInterval";
			this._cbInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																												new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_cbInterval.Properties.Buttons"))))});
			this._cbInterval.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _teName
			// 
			resources.ApplyResources(this._teName, "_teName");
			this._teName.Name = "_teName";
			// 
			// _btnOK
			// 
			resources.ApplyResources(this._btnOK, "_btnOK");
			this._btnOK.Name = "_btnOK";
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.Name = "_btnCancel";
			// 
			// CreateMetaStockSecForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._teName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._cbInterval);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateMetaStockSecForm";
			((System.ComponentModel.ISupportInitialize)(this._cbInterval.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._teName.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Each check focuses the name box and throws; the catch at the end of the method
				// shows the message and keeps the dialog open.
				if(_teName.Text == null || _teName.Text == "")
				{
					_teName.Select();
					throw new Exception(ResourceStrings.Instance.MSG_NEED_SELECT_MS_DAT_FILE);
				}

				// The limit counts characters; the copy into the record below also stops at 16
				// encoded bytes.
				if(_teName.Text.Length > 16)
				{
					_teName.Select();
					throw new Exception(ResourceStrings.Instance.MSG_SEC_NAME_TOO_BIG);
				}

				// Exact, case-sensitive comparison against the security name of every existing
				// data file.
				foreach(MetaStockDatFile md in _metaStockHelper.GetAllDatFiles())
				{
					if(md.SecName == _teName.Text)
					{
						_teName.Select();
						throw new Exception(ResourceStrings.Instance.MSG_MS_SECNAME_EXIST);
					}
				}

                // Master file records are 53 bytes long; buf receives existing records, and newbuf
                // starts all zero and becomes the new record.
                byte[] buf = new byte[53];
                byte[] newbuf = new byte[53];
                byte[] nameBuf;
                FileStream csStream = null;
                System.Text.Encoding en = System.Text.Encoding.Default;
                IntervalType secType = ((MetastockIntervalItem)_cbInterval.SelectedItem).IntervalType;

                try
                {
                    //Читаем первый байт masterfile, для определения количество бумаг
                    //Увеличиваем его на 1
                    try
                    {
                        // Any failure to open is reported as the message asking to close
                        // MetaStock.
                        csStream = File.Open(Path.Combine(_metaStockHelper.MetaStockFolder, "master"),
                                             FileMode.Open, FileAccess.ReadWrite);
                    } catch
                    {
                        throw new Exception(ResourceStrings.Instance.MSG_NEED_CLOSE_METASTOCK);
                    }

                    // The first byte of the file is read as the current count of securities and
                    // raised by one; as a byte it wraps from 255 to 0.
                    csStream.Read(buf, 0, buf.Length);
                    byte countSecOnStartFile = buf[0];
                	countSecOnStartFile++;

					byte countSec;
					// A file no longer than one 53-byte record holds no security records, so the
					// new one is number 1. Otherwise the number is one more than the first byte of
					// the last record, e.g. a 159-byte file whose last record starts with 2 gives
					// 3.
					if(csStream.Length	<= 53)
						countSec = 1;
                    else
                    {
						csStream.Seek(-53, SeekOrigin.End);
						csStream.Read(buf, 0, buf.Length);
						countSec = buf[0];
						countSec++;
                    }

                    //Добавляем инфу о новой бумаге в конец файла
                    csStream.Seek(0, SeekOrigin.End);

                    // Byte 0 of the new record is its number, the same value later passed to
                    // CreateDatFile.
                    newbuf[0] = countSec;
                    // Bytes 1-6 take one of three fixed patterns: one for DAY1, one shared by
                    // MINUTE1 and HOUR1, and one for TICKS.
                    if (secType != IntervalType.TICKS)
                    {
                        if (secType == IntervalType.DAY1)
                        {
                            newbuf[1] = 101;
                            newbuf[2] = 0;
                            newbuf[3] = 24;
                            newbuf[4] = 6;
                            newbuf[5] = 0;
                            newbuf[6] = 0;
                        }
                        else
                        {
                            newbuf[1] = 101;
                            newbuf[2] = 0;
                            newbuf[3] = 28;
                            newbuf[4] = 7;
                            newbuf[5] = 0;
                            newbuf[6] = 0;
                        }
                    }
                    else
                    {
                        newbuf[1] = 101;
                        newbuf[2] = 0;
                        newbuf[3] = 16;
                        newbuf[4] = 4;
                        newbuf[5] = 0;
                        newbuf[6] = 0;
                    }

                    // The name fills positions 7-22: at most 16 bytes are copied and the rest
                    // become spaces, e.g. a 4-byte name leaves 11-22 as spaces.
                    nameBuf = en.GetBytes(_teName.Text);

                    for (int i = 0, k = 7; i < 16; i++, k++)
                        if (i < nameBuf.Length)
                            newbuf[k] = nameBuf[i];
                        else
                            newbuf[k] = 32;

                    newbuf[23] = 0;
                    newbuf[2] = 0;
                    // Positions 25-28 and 29-32 receive the same fixed four bytes.
                    newbuf[25] = 176;
                    newbuf[26] = 123;
                    newbuf[27] = 1;
                    newbuf[28] = 149;
                    newbuf[29] = 176;
                    newbuf[30] = 123;
                    newbuf[31] = 1;
                    newbuf[32] = 149;

                    // Bytes 33-35 depend on the interval. An unknown interval throws here, before
                    // anything is written, so the master file stays unchanged.
                    switch (secType)
                    {
                        case IntervalType.TICKS:
                            newbuf[33] = 73;
                            newbuf[34] = 0;
                            newbuf[35] = 0;
                            break;

                        case IntervalType.MINUTE1:
                            newbuf[33] = 73;
                            newbuf[34] = 1;
                            newbuf[35] = 0;
                            break;

                        case IntervalType.HOUR1:
                            newbuf[33] = 73;
                            newbuf[34] = 60;
                            newbuf[35] = 0;
                            break;

                        case IntervalType.DAY1:
                            newbuf[33] = 68;
                            newbuf[34] = 0;
                            newbuf[35] = 0;
                            break;

                        default:
                            throw new ArgumentException();
                    }
                    // The name is written a second time into positions 36-51 with the same
                    // padding.
                    nameBuf = en.GetBytes(_teName.Text);

                    for (int i = 0, k = 36; i < 16; i++, k++)
                        if (i < nameBuf.Length)
                            newbuf[k] = nameBuf[i];
                        else
                            newbuf[k] = 32;
                    newbuf[52] = 0;

                    // Appended to the end, where the stream was positioned above.
                    csStream.Write(newbuf, 0, newbuf.Length);

                    //Записываем количество бумаг в файл
                    csStream.Seek(0, SeekOrigin.Begin);
                    // The raised count goes to offsets 0 and 2, overwriting the bytes read at the
                    // start. Only after that does the helper create the data file, so a failure
                    // there leaves the new master record in place.
                    csStream.WriteByte(countSecOnStartFile);

                    csStream.Seek(2, SeekOrigin.Begin);
                    csStream.WriteByte(countSecOnStartFile);

                    //Создаем дат файл
                    _metaStockHelper.CreateDatFile(countSec, secType);
                }
                finally
                {
                    // Closes the master file on success and on every exception thrown inside this
                    // block.
                    if (csStream != null)
                        csStream.Close();
                }

				// Reached only when every step succeeded, so the caller sees OK only then.
				DialogResult = DialogResult.OK;
				this.Close();
			}
			catch(Exception exc)
			{
                // Every exception above ends here, including the validation ones; DialogResult
                // stays unset and the form stays open for another try.
                ClientLogger.ShowError(this, exc);
			}
		}
	}
}
