using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Combo box that draws its own items and reports the item under the mouse while the list is
    /// open.
    /// </summary>
    public class ComboBox : System.Windows.Forms.ComboBox
    {
        private int hoverIndex = -1;

        public ComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            FlatStyle = FlatStyle.Flat;
        }

        /// <summary>
        /// Raised with the index of the item the mouse moved onto in the open list.
        /// </summary>
        public event Action<int> HoverItemChanged;

        protected override void OnDropDown(EventArgs e)
        {
            hoverIndex = -1;
            base.OnDropDown(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                using (SolidBrush brush = new SolidBrush((e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : ForeColor))
                    e.Graphics.DrawString(GetItemText(Items[e.Index]), e.Font ?? Font, brush, e.Bounds);

                if (DroppedDown && (e.State & DrawItemState.Selected) != 0 && (e.State & DrawItemState.ComboBoxEdit) == 0 && e.Index != hoverIndex)
                {
                    hoverIndex = e.Index;
                    if (HoverItemChanged != null)
                        HoverItemChanged(e.Index);
                }
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
