/*
 * The states and outcomes of the patcher (PatchMgr) and the game launcher (Launcher) that the
 * launch window follows.
 */
namespace PRIBETRO.Engine
{
    /// <summary>
    /// Members take the values 0 upward in the order listed, so inserting or reordering one changes
    /// the number of every later member and of any value stored or compared as an int.
    /// </summary>
    public enum EnumPatchStatus
    {
        CheckOBB,
        CheckOBBFinish,
        DownloadOBB,
        ExtractorOBB,
        CheckVersion,
        CheckPatchList,
        ConfirmDownloadPatch,
        DownloadPatch,
        Done
    }

    public enum EnumPatchResult
    {
        Succeeded,
        FailedNeedReinstall,
        FailedDownloadRemoteVersion,
        FailedDownloadPatchList,
        FailedParsePatchList,
        FailedDownloadPatch,
        FailedUnknown,
        FailedSDPermission,
        NeedRelaunch
    }

    public enum EnumLauncherStatus
    {
        LoadGameLauncher,
        LoadCommon,
        LoadMain,
        PreloadResource,
        Done
    }

    public enum EnumLauncherResult
    {
        /// <summary>
        /// Succeeded is 0, so an unset field of this type reads as success.
        /// </summary>
        Succeeded,
        Failed
    }

    public enum EnumFilePatchStatus
    {
        NotPatched,
        IsPatched,
        IsDeleted
    }

    /// <summary>
    /// No members: only unnamed values, such as the default 0, exist.
    /// </summary>
    public enum EnumCopySyncLoadFileStatus
    {
    }

    public enum EnumCopySyncLoadFileResult
    {
    }
}
