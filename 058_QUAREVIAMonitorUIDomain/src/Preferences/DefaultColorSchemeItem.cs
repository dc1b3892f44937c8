namespace QUAREVIA.Monitor.Service.Components.Preferences
{
    /// <summary>
    /// Rows of the monitor's color list, in list order: the value is the row index.
    /// </summary>
    public enum DefaultColorSchemeItem
    {
        PART_HEADER_BACKGROUND,
        PART_HEADER_TEXT,
        PART_TEXT,
        PART_ODD_BACKGROUND,
        PART_EVEN_BACKGROUND,
        PART_GRID,
        PART_HEADER_GRID,
        PART_THERMO_HIGH,
        PART_THERMO_LOW,
        PART_THERMO_OPEN
    }
}
