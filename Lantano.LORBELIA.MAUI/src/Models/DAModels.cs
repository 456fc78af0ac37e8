/*
 * Credit-note approval data as the API client reads it: the requests, the persons who authorize
 * them and each person's history of decisions.
 */
namespace Lantano.LORBELIA.MAUI.Models
{
    /// <summary>An approval request of a credit note.</summary>
    public class DAApprovalRequest : BaseModel
    {
        public Guid ID { get; set; }
        public string Status { get; set; }
        public string RequestNo { get; set; }
        public int Version { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays null instead of becoming 0.
        /// </summary>
        public double? AprNetAmount { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A person who authorizes a request, with the history of the decisions.</summary>
    public class DAAuthorizingPerson : BaseModel
    {
        public Guid ID { get; set; }
        public string PersonName { get; set; }
        public string AuthStatus { get; set; }
        public string AuthDesc { get; set; }
        public List<DAAuthHistory> AuthHistoryList { get; set; }

        /// <summary>
        /// A new DAAuthStatus is built from AuthStatus on every read, and nothing is cached.
        /// </summary>
        public DAAuthStatus AuthStatusState => new DAAuthStatus(AuthStatus);
    }

    public class DAAuthHistory : BaseModel
    {
        public DateTime? Date { get; set; }
        public string Person { get; set; }
        public string Desc { get; set; }
    }
}
