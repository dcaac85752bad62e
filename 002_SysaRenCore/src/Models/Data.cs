/*
 * Groups the lists of sessions, candidates, épreuves, associations and sujets in one object and
 * builds a sectioned log text from them.
 */
using System.Collections.Generic;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Models
{
    public class Data : ILoggable
    {
        public List<Session> ListSession { get; set; }
        public List<Candidate> ListCandidate { get; set; }
        public List<Epreuve> ListEpreuves { get; set; }
        public List<AssocCandidateEpreuve> ListAssocCandidateEpreuve { get; set; }
        public List<Sujet> ListSujets { get; set; }
        /// <summary>
        /// Writes a header, then one section per list in a fixed order that differs from the
        /// property order: candidates, sessions, épreuves, sujets, associations. Each element's own
        /// GetLogString goes on its own line. A null list leaves only its heading, while a null
        /// element inside a list throws. For example, one candidate and four null lists give
        /// "Data\n----\n\nCandidats:\n" then the candidate's JSON and "\n", followed by the four
        /// empty headings.
        /// </summary>
        public string GetLogString()
        {
            string log = "Data\n----\n";
            log += "\nCandidats:\n";
            if (ListCandidate != null)
            {
                foreach (var candidate in ListCandidate)
                {
                    log += candidate.GetLogString()+"\n";
                }
            }
            log += "\nSessions:\n";
            if (ListSession != null)
            {
                foreach (var session in ListSession)
                {
                    log += session.GetLogString() + "\n";
                }
            }
            log += "\nEpreuves:\n";
            if (ListEpreuves != null)
            {
                foreach (var épreuve in ListEpreuves)
                {
                    log += épreuve.GetLogString() + "\n";
                }
            }
            log += "\nSujets:\n";
            if (ListSujets != null)
            {
                foreach (var sujet in ListSujets)
                {
                    log += sujet.GetLogString() + "\n";
                }
            }
            log += "\nAssocCandidateEpreuves:\n";
            if (ListAssocCandidateEpreuve != null)
            {
                foreach (var assoc in ListAssocCandidateEpreuve)
                {
                    log += assoc.GetLogString() + "\n";
                }
            }
            return log;
        }
    }
}
