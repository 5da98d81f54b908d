/*
 * Opens a record workbook, lets the user pick one of its measured fields and plots it against
 * acquisition time on a panel. The constructor reads the whole file once into mTable. Each repaint
 * of the panel calls CURVE_GetPoints for the selected field, scales the points into the plot area
 * and draws them with axis labels. A repaint can come from the window or from a change of field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace zxUser
{
    // 曲线窗口：记录文件中某个字段随采集时间的变化，用 GDI+ 绘制
    public class Curve : Form
    {
        private DataTable mTable;
        private ComboBox fieldBox;
        private Panel curvePanel;

        public Curve(Main owner, string fileName)
        {
            this.Text = "曲线 - " + System.IO.Path.GetFileName(fileName);
            this.ClientSize = new Size(640, 420);
            this.StartPosition = FormStartPosition.CenterParent;
            // 记录文件的列名就是表头（其中还有“单位”列，与 mSensorField 不一一对应），不按位置改名
            mTable = owner.mExcelObj.EXCEL_Read(fileName, null, null);

            fieldBox = new ComboBox();
            fieldBox.DropDownStyle = ComboBoxStyle.DropDownList;
            fieldBox.Location = new Point(10, 10);
            fieldBox.Size = new Size(120, 28);
            // 传感器编号与采集时间之间的字段
            for (int i = 1; i < Main.mSensorField.Length - 1; i++)
            {
                fieldBox.Items.Add(Main.mSensorField[i]);
            }
            fieldBox.SelectedItem = "物理量";
            // The handler is subscribed only after the preselection above. curvePanel is still
            // null here, so if the handler ran for that assignment, Invalidate would fail.
            fieldBox.SelectedIndexChanged += new EventHandler(fieldBox_SelectedIndexChanged);

            curvePanel = new Panel();
            curvePanel.Location = new Point(10, 45);
            curvePanel.Size = new Size(620, 365);
            curvePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            curvePanel.BackColor = Color.White;
            curvePanel.Paint += new PaintEventHandler(curvePanel_Paint);

            this.Controls.Add(fieldBox);
            this.Controls.Add(curvePanel);
        }

        private void fieldBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            curvePanel.Invalidate();
        }

        // 取某个字段的曲线点（采集时间, 数值），按时间排序；文件读不出时为空
        public List<KeyValuePair<DateTime, double>> CURVE_GetPoints(string field)
        {
            List<KeyValuePair<DateTime, double>> points = new List<KeyValuePair<DateTime, double>>();
            string timeField = Main.mSensorField[Main.mSensorField.Length - 1];
            // A null table, or a missing field or time column, gives the empty list, and the paint
            // handler then draws only the axes.
            if (null == mTable || !mTable.Columns.Contains(field) || !mTable.Columns.Contains(timeField))
            {
                return points;
            }
            foreach (DataRow row in mTable.Rows)
            {
                DateTime time;
                double value;
                // The time uses a fixed layout and the invariant culture, so a time in another
                // layout is skipped, for example a one-digit month without its leading zero. A
                // value that does not parse as a number is skipped too, and the rest of the curve
                // is kept.
                if (DateTime.TryParseExact(row[timeField].ToString(), "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
                    && double.TryParse(row[field].ToString(), out value))
                {
                    points.Add(new KeyValuePair<DateTime, double>(time, value));
                }
            }
            // File rows need not be in time order, and the paint handler takes the first and last
            // points as the time range. List.Sort is not stable, so rows with equal times may
            // swap.
            points.Sort((a, b) => a.Key.CompareTo(b.Key));
            return points;
        }

        private void curvePanel_Paint(object sender, PaintEventArgs e)
        {
            List<KeyValuePair<DateTime, double>> points = CURVE_GetPoints((string)fieldBox.SelectedItem);
            Graphics g = e.Graphics;
            // The plot area leaves 70 pixels on the left for the value labels, 20 on the right and
            // 10 on top. It leaves 40 below for the two time labels drawn 5 and 22 pixels under
            // the axis.
            Rectangle area = new Rectangle(70, 10, curvePanel.Width - 90, curvePanel.Height - 50);
            g.DrawLine(Pens.Black, area.Left, area.Bottom, area.Right, area.Bottom);
            g.DrawLine(Pens.Black, area.Left, area.Top, area.Left, area.Bottom);
            if (points.Count == 0)
            {
                return;
            }
            DateTime t0 = points[0].Key;
            DateTime t1 = points[points.Count - 1].Key;
            double min = points[0].Value;
            double max = points[0].Value;
            foreach (KeyValuePair<DateTime, double> p in points)
            {
                min = Math.Min(min, p.Value);
                max = Math.Max(max, p.Value);
            }
            // The span is at least one second, so a single point, or points that share one time,
            // cause no division by zero. spanV falls back to 1 in the same way when all values are
            // equal.
            double spanT = Math.Max(1, (t1 - t0).TotalSeconds);
            double spanV = (max > min) ? (max - min) : 1;
            PointF[] line = new PointF[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                // Points are scaled linearly into the area. For values 12.25, 12.5 and 13, min is
                // 12.25 and spanV is 0.75, so 12.5 lands a third of the height above the bottom. y
                // grows downwards, hence the subtraction from area.Bottom. A lone point maps to
                // the bottom-left corner.
                line[i] = new PointF((float)(area.Left + (points[i].Key - t0).TotalSeconds / spanT * area.Width),
                                     (float)(area.Bottom - (points[i].Value - min) / spanV * area.Height));
            }
            // DrawLines needs at least two points, so a single point is drawn as a 4-pixel dot.
            if (line.Length > 1)
            {
                g.DrawLines(Pens.Blue, line);
            }
            else
            {
                g.FillEllipse(Brushes.Blue, line[0].X - 2, line[0].Y - 2, 4, 4);
            }
            // 坐标轴首尾的数值
            Font font = this.Font;
            g.DrawString(max.ToString(), font, Brushes.Black, 2, area.Top);
            g.DrawString(min.ToString(), font, Brushes.Black, 2, area.Bottom - font.Height);
            g.DrawString(t0.ToString("yyyy/MM/dd HH:mm:ss"), font, Brushes.Black, area.Left, area.Bottom + 5);
            string last = t1.ToString("yyyy/MM/dd HH:mm:ss");
            // The last time is right-aligned to the axis end and drawn 17 pixels lower than the
            // first, so the two labels do not overlap when the range is short.
            g.DrawString(last, font, Brushes.Black, area.Right - g.MeasureString(last, font).Width, area.Bottom + 22);
        }
    }
}
