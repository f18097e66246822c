/*
 * Enumerations the frontend uses to name commandlet actions and their categories, build
 * configurations, a UDK mode and a server type.
 */
namespace UnrealFrontend
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order, as in every enum here, so
    /// inserting or reordering members changes the numbers that any int conversion relies on.
    /// </summary>
    public enum CommandletAction
    {
        Unknown,
        Cooking,
        Cooking_GlobalShadersOnly,
        Cooking_CompileScript,
        Cooking_IniIntsOnly,
        Cooking_FullRecook,
        Cooking_AllMaps,
        CompilingScript,
        Syncing,
        UnrealProp,
        CreateModManifest,
        BuildModInstaller,
        PackageModInstaller,
        ConfigureMod,
        ConfigureIPhone
    }

    public enum CommandletCategory
    {
        Unknown,
        Cooking,
        Compiling,
        Recompiling,
        Syncing,
        Deploy,
        UnrealProp,
        UnSetup
    }

    public enum Configuration
    {
        Debug_32,
        Debug_64,
        Release_32,
        Release_64,
        Shipping_32,
        Shipping_64,
        ShippingDebug_32,
        ShippingDebug_64,
        DebugScript,
        ReleaseScript,
        FinalReleaseScript
    }

    public enum EUDKMode
    {
        None,
        UDK,
        UDKM
    }

    public enum ServerType
    {
        Listen,
        Dedicated
    }
}
