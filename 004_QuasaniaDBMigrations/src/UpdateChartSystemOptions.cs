/*
 * Rewrites the Code and Name columns of two seeded SystemOptions rows, matched by Id 13 and 30 in
 * the "public" schema. Up sets the pairs that the snapshot's seed data holds, and Down writes back
 * the earlier pairs. Value and the typed value columns are not touched.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Quasania.DB.Migrations
{
    public partial class UpdateChartSystemOptions : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Update existing code and name values
            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 13,
                columns: new[] { "Code", "Name" },
                values: new object[] { "AxisColor", "Chart axis color" },
                schema: "public");

            // After Up, row 13 carries AxisColor and row 30 carries ChartAxisTextColor, matching
            // the seeded rows in BuildTargetModel.
            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 30,
                columns: new[] { "Code", "Name" },
                values: new object[] { "ChartAxisTextColor", "Chart axis text color" },
                schema: "public");
        }

        /// <summary>
        /// Rollback keys on the same Ids, so it depends on both rows still having Ids 13 and 30.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Revert changes for rollback
            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 13,
                columns: new[] { "Code", "Name" },
                values: new object[] { "TextColor", "Chart axis text color" },
                schema: "public");

            // Row 30 returns to PriceAxisTextColor with its matching name. Row 13 keeps the pair
            // set just above.
            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 30,
                columns: new[] { "Code", "Name" },
                values: new object[] { "PriceAxisTextColor", "Price axis text color" },
                schema: "public");
        }
    }
}
