/*
 * Holds the two string values that name an agent data operation mode.
 */
namespace QUAREVIA.CustomerExperience.Common {
    public static class AgentDataOperationMode {
        public const string Full = "full";
        public const string Anonymous = "anonymous";
    }
}
