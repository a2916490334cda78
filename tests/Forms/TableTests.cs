/*
 * Exercises the Forms table controls and checks their state after each action. The tests cover
 * clearing a column of an info table, building grid cells from type-name strings, collapsing and
 * expanding a grid, flattening stored rows, and reading hex register text back as numbers.
 * Controls are put on a form through Ui.Show so that they lay out, and that form is disposed at
 * the end of the test.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RaltaLia.Windows.Forms;
using Xunit;

namespace RaltaLia.Tests.Forms
{
    /// <summary>
    /// xUnit does not run tests that share the "Forms" collection in parallel with each other.
    /// </summary>
    [Collection("Forms")]
    public class TableTests
    {
        [Fact]
        public void InfoTableFillsAndClearsItsColumns()
        {
            LVInfoStaticTable table = new LVInfoStaticTable();
            Form form = Ui.Show(table);
            table.ColumnCount = 3;
            table.RowCount = 4;
            // The first index picks the column and the second picks the row, so this is column 1,
            // row 2.
            table[1][2].Control.Text = "230 V";
            table[2][0].Control.Text = "5 A";
            table.SetColumnTitle(1, "Test 1");
            int cleared = -1;
            // cleared stays at -1 until the event fires, so each assertion shows both that the
            // event was raised and which column index it carried.
            table.ColumnCleared += (s, e) => cleared = ((LVIndexEventArgs)e).Index;

            // Column 2 holds one item per row, so its Count equals RowCount.
            Assert.Equal(4, table[2].Count);
            table.ClearColumn(1);
            Assert.Equal(1, cleared);
            Assert.Equal("", table[1][2].Control.Text);
            // Clearing column 1 also blanks the title set above, which Titles shows as a TextBox.
            Assert.Equal("", ((TextBox)table.Titles[1]).Text);
            // The Clear button of a column does the same.
            ((Button)table.Buttons[2]).PerformClick();
            Assert.Equal(2, cleared);
            Assert.Equal("", table[2][0].Control.Text);
            form.Dispose();
        }

        [Fact]
        public void StaticGridBuildsTypedCellsAndCollapses()
        {
            // The grid looks its cell types up in GuiComponents too; where that assembly is not
            // built, the Forms types the test names are all it needs.
            ResolveEventHandler guiComponents = (s, e) => e.Name.StartsWith("RaltaLia.Windows.GuiComponents") ? typeof(LVStaticGrid).Assembly : null;
            // The handler answers only names with that prefix, returning the Forms assembly. For
            // any other name it returns null and leaves resolution to the runtime. It is removed
            // in the finally block so that it does not reach other tests.
            AppDomain.CurrentDomain.AssemblyResolve += guiComponents;
            try
            {
                LVStaticGrid grid = new LVStaticGrid { Width = 400 };
                Form form = Ui.Show(grid);
                grid.ColumnCount = 3;
                // Each string gives one row and lists one type per column. Row 0 is TextBox,
                // Numeric, Button, and row 1 is CheckBox, ComboBox, Color.
                grid.ItemTypes = new[]
                {
                    "RaltaLia.Windows.Forms.LVTextBoxItem, RaltaLia.Windows.Forms.LVNumericTextBoxItem, RaltaLia.Windows.Forms.LVButtonItem",
                    "RaltaLia.Windows.Forms.LVCheckBoxItem, RaltaLia.Windows.Forms.LVComboBoxItem, RaltaLia.Windows.Forms.LVColorItem",
                };
                Assert.IsType<LVTextBoxItem>(grid[0][0]);
                Assert.IsType<LVNumericTextBoxItem>(grid[1][0]);
                Assert.IsType<LVButtonItem>(grid[2][0]);
                // A column past the fields of the item types repeats the last one.
                grid.ColumnCount = 4;
                Assert.IsType<LVButtonItem>(grid[3][0]);
                Assert.IsType<LVColorItem>(grid[3][1]);
                // The grid goes back to three columns before row 1 is checked.
                grid.ColumnCount = 3;
                Assert.IsType<LVCheckBoxItem>(grid[0][1]);
                Assert.IsType<LVComboBoxItem>(grid[1][1]);
                LVColorItem colour = (LVColorItem)grid[2][1];
                colour.ItemColor = Color.FromArgb(255, 128, 0);
                // The colour item shows its colour as "R,G,B" text in its second child control.
                Assert.Equal("255,128,0", colour.Control.Controls[1].Text);
                ((LVNumericTextBoxItem)grid[1][0]).NumericValue = 12;
                Assert.Equal("12", grid[1][0].Control.Text);

                // The height is taken before collapsing so that expanding can be checked against
                // it.
                int height = grid.Height, collapsed = 0, expanded = 0;
                grid.Collapse += (s, e) => collapsed++;
                grid.Expand += (s, e) => expanded++;
                grid.CollapseGrid();
                Assert.Equal(16, grid.Height);
                grid.ExpandGrid();
                Assert.Equal(height, grid.Height);
                // Each of the two events fired exactly once.
                Assert.Equal(new[] { 1, 1 }, new[] { collapsed, expanded });
                form.Dispose();
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= guiComponents;
            }
        }

        [Fact]
        public void TablesTakeAndGiveBackData()
        {
            TableControl table = new TableControl();
            // Data is a list of rows, and UserEntryData reads it back row by row: {1,2},{3,4}
            // gives 1,2,3,4.
            table.StoreData(new ArrayList { new ArrayList { 1, 2 }, new ArrayList { 3, 4 } });
            table.InitTable();
            Assert.Equal(new[] { 1, 2, 3, 4 }, table.UserEntryData);
            // Data wider than the header and row texts, then fewer columns and rows again.
            table.StoreData(new ArrayList { new ArrayList { 1, 2, 3 }, new ArrayList { 4, 5, 6 }, new ArrayList { 7, 8, 9 } });
            table.Columns = 2;
            table.Rows = 2;
            table.InitTable();
            // The 3×3 data is cut to the first two columns of the first two rows: {1,2},{4,5}.
            Assert.Equal(new[] { 1, 2, 4, 5 }, table.UserEntryData);
            // An empty list leaves the table as it was.
            table.StoreData(new ArrayList());
            table.InitTable();
            Assert.Equal(new[] { 1, 2, 4, 5 }, table.UserEntryData);

            // A register view: hex cells laid out to the parent's width, edits written back.
            Panel host = new Panel { Size = new Size(200, 100) };
            ResizableTableControl registers = new ResizableTableControl { DataReadOnly = false, DataMaxLength = 2 };
            host.Controls.Add(registers);
            Form form = Ui.Show(host);
            // The entries are read as hex: 1F→31, 0A→10, FF→255, 7→7, 10→16.
            ArrayList data = new ArrayList { "1F", "0A", "FF", "7", "10" };
            registers.StoreData(data);
            registers.InitTable();
            Assert.Equal(new[] { 31, 10, 255, 7, 16 }, registers.UserEntryData);
            Control cell = Ui.Find(registers, "dataTextBox1");
            cell.Text = "2g";
            // Validating turns "2g" into "2" and writes it into the caller's own list at the
            // cell's index.
            Ui.Raise(cell, "OnValidating", new System.ComponentModel.CancelEventArgs());
            Assert.Equal("2", data[1]);
            form.Dispose();
        }

        [Fact]
        public void RegisterTableInAHostNarrowerThanOneCellKeepsOneRow()
        {
            // 10 - 2 * 8 - 26 leaves less than nothing for the columns.
            Panel host = new Panel { Size = new Size(10, 100) };
            ResizableTableControl registers = new ResizableTableControl { DataMaxLength = 2, Location = new Point(8, 0) };
            host.Controls.Add(registers);
            Form form = Ui.Show(host);
            registers.StoreData(new ArrayList { "1F", "0A", "FF" });
            registers.InitTable();
            // With no width left, the control reports 0 columns and 1 row even though three
            // entries are stored.
            Assert.Equal(new[] { 0, 1 }, new[] { registers.Columns, registers.Rows });
            form.Dispose();
        }
    }
}
