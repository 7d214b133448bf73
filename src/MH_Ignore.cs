namespace MetaHopper
{
    /// <summary>
    /// Marker for objects that Document Info and Get Objects in Group leave out of what they report.
    /// </summary>
    public interface MH_Ignore
    {
    }
}
