/*
 * IComparer for ListView sorting that compares one column's sub-item text with culture-sensitive
 * string comparison and negates the result for descending order. Setting Column to the column
 * already in use flips the order, while a new column resets it to ascending.
 */
namespace Azukeru
{
    using System.Collections;
    using System.Windows.Forms;

    /// <summary>
    /// ListViewの項目を列の値で並べ替えるクラスです
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        /// <summary>
        /// 列の比較方法です
        /// </summary>
        public enum ComparerMode
        {
            /// <summary>文字列として比較</summary>
            String,
        }

        private int column;
        private SortOrder order = SortOrder.Ascending;

        /// <summary>
        /// 列ごとの比較方法です
        /// </summary>
        public ComparerMode[] ColumnModes { get; set; }

        /// <summary>
        /// 並べ替える列です。同じ列をもう一度指定すると昇順と降順が入れ替わります
        /// </summary>
        public int Column
        {
            get
            {
                return column;
            }
            set
            {
                // column starts at 0 and order at ascending, so setting 0 first gives descending;
                // setting 2 and then 2 again gives ascending, then descending.
                if (column == value)
                {
                    order = (order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
                }
                else
                {
                    column = value;
                    order = SortOrder.Ascending;
                }
            }
        }

        /// <summary>
        /// 2つの項目を比較します
        /// </summary>
        public int Compare(object x, object y)
        {
            // Both items must have a sub-item at this index; index 0 is the item's own text.
            string textX = ((ListViewItem)x).SubItems[column].Text;
            string textY = ((ListViewItem)y).SubItems[column].Text;

            int result = string.Compare(textX, textY);

            return (order == SortOrder.Ascending) ? result : -result;
        }
    }
}
