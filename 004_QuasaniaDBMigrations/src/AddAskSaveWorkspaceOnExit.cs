/*
 * Seeds one boolean preference row into the public SystemOptions table when the migration is
 * applied, and deletes that same row by its Id when it is rolled back.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Quasania.DB.Migrations
{
    /// <inheritdoc />
    public partial class AddAskSaveWorkspaceOnExit : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The Id is set explicitly to 46 so Down can find this row. The setting is on through
            // ValueBool true, while the other typed columns get their type defaults and Value and
            // ValueType stay null.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 46, "General", "AskSaveWorkspaceOnExit", "Preferences", "Ask to save the workspace on exit", null, true, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removes only the row whose Id is 46, the key inserted by Up, so rolling back undoes
            // exactly that insert.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 46,
                schema: "public");
        }
    }
}
