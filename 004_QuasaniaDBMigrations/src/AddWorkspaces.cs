/*
 * Adds three tables in the "public" schema that form a chain: each Workspaces row owns
 * WorkspaceWindows rows, and each of those owns WindowPresets rows, linked by foreign keys with
 * cascading delete. Up creates the tables parent-first so every foreign key's principal table
 * already exists. Down removes them child-first for the same reason. The Sqlite:Autoincrement
 * annotation on each Id column applies only when the SQLite provider runs the migration.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Quasania.DB.Migrations;

public partial class AddWorkspaces : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Workspaces references no other table, so it has to be created before the two tables that
        // depend on it.
        migrationBuilder.CreateTable(
            name: "Workspaces",
            schema: "public",
            columns: table => new
            {
                Id = table.Column<int>(nullable: false)
                    .Annotation("Sqlite:Autoincrement", true),
                Name = table.Column<string>(nullable: true),
                Date = table.Column<DateTime>(nullable: false),
                IsDefault = table.Column<bool>(nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_Workspaces", x => x.Id);
            });

        migrationBuilder.CreateTable(
            name: "WorkspaceWindows",
            schema: "public",
            columns: table => new
            {
                Id = table.Column<int>(nullable: false)
                    .Annotation("Sqlite:Autoincrement", true),
                Type = table.Column<int>(nullable: false),
                Name = table.Column<string>(nullable: true),
                X = table.Column<double>(nullable: false),
                Y = table.Column<double>(nullable: false),
                Width = table.Column<double>(nullable: false),
                Height = table.Column<double>(nullable: false),
                WorkspaceId = table.Column<int>(nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_WorkspaceWindows", x => x.Id);
                // With cascade, deleting a workspace deletes its windows. Through the
                // WindowPresets key below, it also deletes those windows' presets.
                table.ForeignKey(
                    name: "FK_WorkspaceWindows_Workspaces_WorkspaceId",
                    column: x => x.WorkspaceId,
                    principalSchema: "public",
                    principalTable: "Workspaces",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
            });

        migrationBuilder.CreateTable(
            name: "WindowPresets",
            schema: "public",
            columns: table => new
            {
                Id = table.Column<int>(nullable: false)
                    .Annotation("Sqlite:Autoincrement", true),
                Type = table.Column<int>(nullable: false),
                Guid = table.Column<string>(nullable: true),
                Data = table.Column<string>(nullable: true),
                WorkspaceWindowId = table.Column<int>(nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_WindowPresets", x => x.Id);
                // WorkspaceWindowId is not nullable, so every preset must point at an existing
                // window row.
                table.ForeignKey(
                    name: "FK_WindowPresets_WorkspaceWindows_WorkspaceWindowId",
                    column: x => x.WorkspaceWindowId,
                    principalSchema: "public",
                    principalTable: "WorkspaceWindows",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
            });

        // These indexes on the foreign key columns are created only after both tables exist. They
        // match the HasIndex entries in the target model.
        migrationBuilder.CreateIndex(
            name: "IX_WindowPresets_WorkspaceWindowId",
            schema: "public",
            table: "WindowPresets",
            column: "WorkspaceWindowId");

        migrationBuilder.CreateIndex(
            name: "IX_WorkspaceWindows_WorkspaceId",
            schema: "public",
            table: "WorkspaceWindows",
            column: "WorkspaceId");
    }

    /// <summary>
    /// The drop order is the reverse of Up. Dropping Workspaces or WorkspaceWindows while a table
    /// still references it would fail on a database that enforces these keys.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable(
            name: "WindowPresets",
            schema: "public");

        migrationBuilder.DropTable(
            name: "WorkspaceWindows",
            schema: "public");

        migrationBuilder.DropTable(
            name: "Workspaces",
            schema: "public");
    }
}
