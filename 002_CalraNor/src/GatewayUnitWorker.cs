/*
 * Handles delete and edit for gateway nodes. Delete asks for confirmation and refreshes the cached
 * ticker table. It then flags the gateway row, and every ticker whose gatewayId matches it, as
 * deleted, and sends the cached changes in one call. Edit opens a gateway form for the node's row
 * as a modal dialog.
 */
using System.Windows.Forms;
using System.Data;
using CommonLib;
using DevExpress.XtraEditors;
using SpbBSKnownLayer.Resources;
using static SpbBSKnownLayer.MainDataset;
using ClientLoader;

namespace CalraNor
{
    public class GatewayUnitWorker : UnitWorker
    {
        public GatewayUnitWorker(IWin32Window parent)
            : base(parent)
        {
        }
        public override void Add(DataRow parentDr)
        {
        }

        public override void Delete(ExNodeTag exNodeTag)
        {
            GatewayTableRow dr = null;

            TableRefresher refresher = new TableRefresher( );
            // Only the ticker table is refreshed, since its rows are scanned below.
            refresher.TablesForRefresh.Add( ClientDataCache.Instance.DataSet.TickerTable.TableName );
            if (XtraMessageBox.Show(ResourceStrings.Instance.MSG_DELETE_ROW, ResourceStrings.Instance.MSG_WARNING, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // If the tag holds no row, a Yes answer does nothing.
                if (exNodeTag._dr != null)
                {
                    // Refreshing first lets the scan see the current ticker rows; the cast picks
                    // the SyncRefresh overload for a null filter.
                    refresher.SyncRefresh( (StandartFilterInfo)null );
                    dr = (GatewayTableRow)exNodeTag._dr;
                    // Rows are flagged, not removed, and nothing is sent until every flag is set.
                    dr.deleted = true;
                    foreach (TickerTableRow row in ClientDataCache.Instance.DataSet.TickerTable)
                    {
                        if (row.gatewayId == dr.id)
                        {
                            row.deleted = true;
                        }
                    }
                    ClientDataCache.Instance.DataCache.SendChanges();
                }
            }
        }

        public override void Edit(ExNodeTag exNodeTag, bool bReadOnly)
        {
            GatewayTableRow dr = null;
            CreateGatewayForm f = null;

            if (exNodeTag._dr != null)
            {
                dr = (GatewayTableRow)exNodeTag._dr;
                // The form is built for the gateway's type name and shown modal to MainWnd.
                f = new CreateGatewayForm( dr.typeName );
                f.LoadData(dr, bReadOnly);
                f.ShowDialog(MainWnd);
            }
        }
    }
}
