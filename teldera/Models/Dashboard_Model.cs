/*
 * Carries dashboard figures as plain string properties, so balances and counts are held as text
 * rather than numbers, with no parsing or checks.
 */
namespace teldera.Models
{
    class Dashboard_Model
    {
        public string MyBalance { get; set; }
        public string EgoBalance { get; set; }
        public string AfrBalance { get; set; }
        public string TotalMsgs { get; set; }
        public string TotalSessions { get; set; }
        public string AllMessages { get; set; }
        public string TotalContacts { get; set; }
        public string TotalClients { get; set; }
    }
}
