/*
 * Once loaded, the modal dialog starts a background thread that requests the new client in pieces
 * from the server and appends them to MelraVan.exe in the update folder next to the running
 * program. Each piece is asked for at the file's current length, so the file length is the
 * download position. Progress and the final DialogResult reach the UI thread through BeginInvoke.
 * Cancel only sets a flag that the thread checks before each request.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ClientLoader;
using DXChannels;
using DXChannels.DXQueries;
using LanveViaCompressor;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;

namespace MelraVan
{
	/// <summary>
	/// Downloads the client version the server offers (versionSize bytes) into the install folder's
	/// "update" folder, with a progress bar; OK when the whole file is there, for bsclientstarter to
	/// put in place.
	/// </summary>
	public class UpgradeClientForm : XtraForm
	{
		public const string UPDATE_FOLDER = "update";
		/// <summary>
		/// Largest piece per request; example: 150000 bytes come as 65536, 65536 and 18928, with
		/// the bar at 43, 87 and 100.
		/// </summary>
		private const int PIECE_SIZE = 65536;

		private long _versionSize;
		private ProgressBar _progress;
		private Label _label;
		private volatile bool _cancel;

		public UpgradeClientForm(long versionSize)
		{
			_versionSize = versionSize;
			bool rus = ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS;
			_label = new Label();
			_label.Text = rus ? "Загрузка новой версии программы..." : "Downloading the new version...";
			_label.SetBounds(12, 12, 336, 16);
			_progress = new ProgressBar();
			_progress.SetBounds(12, 34, 336, 20);
			_progress.Maximum = 100;
			SimpleButton btnCancel = new SimpleButton();
			btnCancel.Text = rus ? "Отмена" : "Cancel";
			btnCancel.SetBounds(273, 64, 75, 23);
			btnCancel.Click += delegate { _cancel = true; };
			Text = rus ? "Обновление программы" : "Client upgrade";
			ClientSize = new Size(360, 99);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			Controls.AddRange(new Control[] { _label, _progress, btnCancel });
			Load += delegate { new Thread(Download) { IsBackground = true }.Start(); };
		}

		private void Download()
		{
			try
			{
				string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UPDATE_FOLDER);
				Directory.CreateDirectory(folder);
				using (FileStream file = File.Create(Path.Combine(folder, "MelraVan.exe")))
				{
					// With versionSize zero the loop is skipped and the dialog closes with OK,
					// leaving an empty file.
					while (file.Length < _versionSize)
					{
						if (_cancel)
							throw new OperationCanceledException();
						// Math.Min keeps the last request from going past versionSize, and the
						// cast to int holds because the result is at most PIECE_SIZE.
						byte[] piece = ReadPiece(file.Length, (int)Math.Min(PIECE_SIZE, _versionSize - file.Length));
						// An empty reply would otherwise repeat the same request forever.
						if (piece.Length == 0)
							throw new IOException("Incomplete client version on the server");
						file.Write(piece, 0, piece.Length);
						int percent = (int)(file.Length * 100 / _versionSize);
						BeginInvoke(new MethodInvoker(delegate { _progress.Value = percent; }));
					}
				}
				Finish(DialogResult.OK);
			}
			catch (OperationCanceledException)
			{
				Finish(DialogResult.Cancel);
			}
			catch (Exception ex)
			{
				BeginInvoke(new MethodInvoker(delegate { ClientLogger.ShowError(this, ex); }));
				Finish(DialogResult.Cancel);
			}
		}

		private void Finish(DialogResult result)
		{
			// Setting DialogResult on the UI thread is what closes the modal form.
			BeginInvoke(new MethodInvoker(delegate { DialogResult = result; }));
		}

		private static byte[] ReadPiece(long offset, int count)
		{
			RemoteServices rs = RemoteServices.Instance;
			MemoryStream request = new MemoryStream();
			new DXChannelData(new DXGetClientPackage(offset, count)).Serialize(new BinaryWriter(request));
			request.Seek(0, SeekOrigin.Begin);
			ICryptoTransform encryptor = rs.TDes == null ? null : rs.TDes.CreateEncryptor();
			ICryptoTransform decryptor = rs.TDes == null ? null : rs.TDes.CreateDecryptor();
			// The request is compressed, and encrypted with rs.TDes when it is set, then sent
			// synchronously on the dxchs channel; the reply is read with the matching decryptor.
			Stream reply = rs.ITransportContext.DirectExchangeManager.SendSync(rs.HostInformation, "dxchs", LanveViaDataCompressor.Compress(request, encryptor));
			BinaryReader reader = DXReply.Read(reply, decryptor);
			// The reply holds an Int32 length followed by that many bytes; fewer bytes than asked
			// are still written, and the next request starts after them.
			return reader.ReadBytes(reader.ReadInt32());
		}
	}
}
