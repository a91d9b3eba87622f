/*
 * Shows a dialog that lists instruments in a grid, sorted by section and then by name, and lets
 * the user tick the ones to add. Accept adds the ID of each ticked instrument to both the
 * quotation ticker list and the deal ticker list of UserTickersHolder, skipping any list that
 * already holds that ID. It saves the tickers only if at least one list grew, then closes the
 * form. If an exception is thrown, ClientLogger shows the error and the form stays open.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using ClientLoader;
using CommonLib;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;

namespace MelraVan
{
    public partial class NewInstrForm : XtraForm
    {
        /// <summary>
        /// The form's own list, bound to the grid. Its items are the caller's objects, so ticking
        /// Add here also changes the caller's items, while sorting changes only this list's order.
        /// </summary>
        private List<MainForm.NewInstrInfo> _instrList = new List<MainForm.NewInstrInfo>();

        public NewInstrForm(List<MainForm.NewInstrInfo> instrList)
        {
            InitializeComponent();

            // Any language other than RUS gets the English title.
            if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
            {
                Text = "Add new instrument";
            }
            else
            {
                Text = "Добавьте новые инструменты";
            }

            _instrList.AddRange(instrList);
            _instrList.Sort(new InstrComparer());

            _gridControl.DataSource = _instrList;
        }

        /// <summary>
        /// Orders by SectionName and uses InstrName only when the sections are equal. For example,
        /// ("A", "z") comes before ("B", "a"), because the sections already differ. CompareTo is
        /// called on the first item's strings, so those must not be null.
        /// </summary>
        public class InstrComparer : IComparer<MainForm.NewInstrInfo>
        {
            #region IComparer<NewInstrInfo> Members

            public int Compare(MainForm.NewInstrInfo x, MainForm.NewInstrInfo y)
            {
                int nSectComp = x.SectionName.CompareTo(y.SectionName);
                if (nSectComp == 0)
                {
                    return x.InstrName.CompareTo(y.InstrName);
                }
                return nSectComp;
            }
            #endregion
        }

        private void _btnCheckAll_Click(object sender, EventArgs e)
        {
            foreach (var instr in _instrList)
            {
                instr.Add = true;
            }
            // The grid is bound to a plain List, which does not raise change events, so it must be
            // told to reread the flags or the checkboxes would not update.
            _gridControl.RefreshDataSource();
        }

        private void _btnUnCheckAll_Click(object sender, EventArgs e)
        {
            foreach (var instr in _instrList)
            {
                instr.Add = false;
            }
            _gridControl.RefreshDataSource();
        }

        private void _btnAccept_Click(object sender, EventArgs e)
        {
            try
            {
                // Set when either ticker list grows, so that SaveTickers runs only when there is
                // something new to store.
                bool bAcceptChange = false;

                foreach (var instr in _instrList)
                {
                    if (instr.Add)
                    {
                        bool bFind = false;

                        // Linear search for the ID in the quotation list, done once for each
                        // ticked instrument.
                        foreach (Guid instrId in UserTickersHolder.Instance.QuotationUserTickers.Tickers)
                        {
                            if (instrId == instr.ID)
                            {
                                bFind = true;
                                break;
                            }
                        }
                        if (!bFind)
                        {
                            bAcceptChange = true;
                            UserTickersHolder.Instance.QuotationUserTickers.Tickers.Add(instr.ID);
                        }

                        // Reset before searching the deal list; otherwise a hit in the quotation
                        // list would stop the ID from being added to the deal list.
                        bFind = false;

                        foreach (Guid instrId in UserTickersHolder.Instance.DealUserTickers.Tickers)
                        {
                            if (instrId == instr.ID)
                            {
                                bFind = true;
                                break;
                            }
                        }
                        if (!bFind)
                        {
                            bAcceptChange = true;
                            UserTickersHolder.Instance.DealUserTickers.Tickers.Add(instr.ID);
                        }
                    }
                }

                if (bAcceptChange)
                {
                    UserTickersHolder.Instance.SaveTickers();
                }

                // Reached only when no exception was thrown. If an exception is thrown partway
                // through, IDs added earlier stay in the in-memory lists but are not saved.
                Close();
            }
            catch(Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        private void _btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
