namespace InternalDB
{
    /// <summary>
    /// How a field changed on both sides since the last synchronisation is resolved.
    /// </summary>
    public enum ConflictResolveType
    {
        /// <summary>Not applicable to the contact.</summary>
        Unknown = 0,
        /// <summary>The handset's value is written to the PC.</summary>
        UseHS,
        /// <summary>The PC's value is written to the handset.</summary>
        UsePC,
        /// <summary>The user decides (the conflict is reported).</summary>
        UseDevice,
        /// <summary>The pair is split: both contacts stay as they are, no longer linked.</summary>
        UnlinkContacts,

        CONFLICT_RESOLVE_ALL_PC = UseHS,
        CONFLICT_RESOLVE_ALL_HS = UsePC,
        CONFLICT_RESOLVE_ASK = UseDevice,
        ResolutionManually = UseDevice,
        LetMeResolveConflict = UseDevice,
    }
}
