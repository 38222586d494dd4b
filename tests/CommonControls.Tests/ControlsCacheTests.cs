using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using CommonControls.ControlsCache;
using Xunit;

namespace CommonControls.Tests
{
    public class ControlsCacheTests
    {
        [Fact]
        public void DataGridDumpedAsXml_ComesBackAsACopy()
        {
            DataTable rafters = new DataTable("Rafters");
            rafters.Columns.Add("Length", typeof(double));
            rafters.Rows.Add(4.2);
            DataGridView grid = new DataGridView { Name = "Grid", DataSource = rafters };
            Dictionary<string, object> cache = new Dictionary<string, object>();

            ControlsStateCache.DumpDataGrid(cache, grid, true);
            rafters.Rows[0]["Length"] = 9.9;
            ControlsStateCache.GetDataGrid(cache, grid);

            DataTable restored = Assert.IsType<DataTable>(grid.DataSource);
            Assert.Equal(4.2, restored.Rows[0]["Length"]);
        }
    }
}
