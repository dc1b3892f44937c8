using System.Runtime.CompilerServices;

// The provisioning tests start batch tasks through ProvisioningWSImpl and report through BatchTask,
// both internal.
[assembly: InternalsVisibleTo("Metadata.Tests")]
