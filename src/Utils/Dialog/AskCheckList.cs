/*
 * Shows a modal grid with one checkbox row per item, prechecked from checkedItems, and reads back
 * the Ids the user ticked. When a hasText map is given, a note column appears, and double-clicking
 * the note cell of a checked row opens an AskText dialog to edit it. Texts then returns the note
 * for each checked Id. Each row keeps its KeyItem in Tag, which both getters use to map rows back
 * to Ids.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Utils;
using Utils.UI;

namespace Utils.Dialog
{
    public partial class AskCheckList : Form
    {
        public AskCheckList(KeyItem[] source, int[] checkedItems, Dictionary<int, string> hasText = null)
        {
            InitializeComponent();

            foreach (var grp in source)
            {
                var i = gv.Rows.Add();
                gv[cTitle.Index, i].Value = grp.Name;
                gv[cCheck.Index, i].Value = checkedItems != null && checkedItems.Contains(grp.Id);
                // A note is shown only for items that are both checked and present in hasText;
                // every other cell starts as an empty string.
                gv[cText.Index, i].Value = checkedItems != null && checkedItems.Contains(grp.Id) && hasText != null && hasText.ContainsKey(grp.Id) ? hasText[grp.Id] : "";

                if (hasText == null || !hasText.ContainsKey(grp.Id))
                {
                    // Grey marks items without a hasText entry, but their note cells can still be
                    // edited by double-click once the row is checked.
                    gv[cText.Index, i].Style.BackColor = Color.LightGray;
                }

                gv.Rows[i].Tag = grp;
            }
            cText.Visible = hasText != null;
        }
        public int[] CheckedValues
        {
            get
            {
                var r = new List<int>();
                foreach (DataGridViewRow row in gv.Rows)
                {
                    // The cast relies on the constructor having set a bool in every check cell, so
                    // Value holds a bool here.
                    if ((bool)row.Cells[cCheck.Index].Value)
                    {
                        var item = row.Tag as KeyItem;
                        r.Add(item.Id);
                    }
                }
                return r.ToArray();
            }
        }

        public Dictionary<int, string> Texts
        {
            get
            {
                var r = new Dictionary<int, string>();
                foreach (DataGridViewRow row in gv.Rows)
                {
                    if ((bool)row.Cells[cCheck.Index].Value)
                    {
                        var item = row.Tag as KeyItem;
                        // Unchecked rows are left out, so a note typed before unchecking its row
                        // is not returned.
                        r[item.Id] = (row.Cells[cText.Index].Value as string);
                    }
                }
                return r;
            }
        }

        private void gv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only the note column of a checked row reacts; header double-clicks give RowIndex -1
            // and are ignored.
            if (e.RowIndex >= 0 && e.ColumnIndex == cText.Index && (bool)gv.Rows[e.RowIndex].Cells[cCheck.Index].Value)
            {
                var ff = new AskText();
                ff.Value = gv.Rows[e.RowIndex].Cells[cText.Index].Value as string;
                if (ff.ShowDialog() == DialogResult.OK)
                {
                    gv.Rows[e.RowIndex].Cells[cText.Index].Value = ff.Value;
                }
                ff.Dispose();
            }
        }
    }
}
