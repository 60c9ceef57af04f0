namespace Quasania.Core.ViewModels.Presets
{
    /// <summary>
    /// What the presets window is opened for: picking a preset, saving the current values as a
    /// new one, or renaming and deleting the stored ones.
    /// </summary>
    public enum PresetFormModeEnum
    {
        Read,
        Save,
        Edit
    }
}
