/*
 * Registers DxFeed as data provider 13 in the public schema's DataProviders table, and Down
 * removes that row on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Quasania.DB.Migrations
{
    public partial class AddProviderdxFeed : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Id 13 is set explicitly to match the seed row in the model snapshot; the insert
            // fails if that key already exists.
            migrationBuilder.InsertData(
                table: "DataProviders",
                columns: new[] { "Id", "Code", "Name" },
                values: new object[] { 13, "DxFeed", "DxFeed" },
                schema: "public");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The row is removed by key alone, so Connections and HistoricalMetaData rows pointing
            // at provider 13 fall under the cascade deletes configured in the model.
            migrationBuilder.DeleteData(
                table: "DataProviders",
                keyColumn: "Id",
                keyValue: 13,
                schema: "public");
        }
    }
}
