namespace NwndEntFwkWaAPI.Domain
{
    /// <summary>
    /// The operation an add/edit call performs. The names of one operation share one value,
    /// so a caller may pass any of them.
    /// </summary>
    public enum CrudOperation
    {
        Add = 1,
        CREATE = Add,
        Insert = Add,
        Update = 2,
        UPDATE = Update,
        Edit = Update
    }
}
