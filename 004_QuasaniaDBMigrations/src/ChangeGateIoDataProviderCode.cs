using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Quasania.DB.Migrations
{
    /// <inheritdoc />
    public partial class ChangeGateIoDataProviderCode : Migration
    {
    }
}
