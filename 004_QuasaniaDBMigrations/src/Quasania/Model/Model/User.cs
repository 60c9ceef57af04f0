namespace Quasania.Model.Model
{
    /// <summary>
    /// A local user of the terminal.
    /// </summary>
    public class User
    {
        public int Id { get; set; }

        public bool CompileOnStart { get; set; }

        public bool IsFirstLogin { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public bool RememberMe { get; set; }
    }
}
