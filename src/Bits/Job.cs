/*
 * Holds one job record (ID, action, optional script, state, status code and text) and turns its
 * state into display text.
 */
using System;

namespace Bits
{
    public class Job
    {
        /// <summary>
        /// The numbers matter because Jobs.LoadFromXmlNode casts the integer read from XML straight
        /// to this enum; an integer outside 0 to 3 still casts without error.
        /// </summary>
        public enum StateSpecifier
        {
            Pending = 0,
            Processing = 1,
            CompleteAtClient = 2,
            CompleteAtServer = 3
        }

        public int JobID { get; set; }

        public string Action { get; set; }

        public string Script { get; set; }

        public StateSpecifier State { get; set; }

        public int StatusCode { get; set; }

        public string StatusText { get; set; }

        public Job(int jobID, StateSpecifier state, int statusCode, string action, string script)
        {
            JobID = jobID;
            State = state;
            StatusCode = statusCode;
            Action = action;
            Script = script;
            // StatusText is not a constructor parameter, so every new job starts with it null
            // until it is set through the property.
            StatusText = null;
        }

        /// <summary>
        /// An undefined State, such as 7 cast from XML, matches no case and reaches the fallback,
        /// which returns "7".
        /// </summary>
        public string StateAsString()
        {
            switch (State)
            {
                case StateSpecifier.Pending:
                    return "Pending";

                case StateSpecifier.Processing:
                    return "Processing";

                case StateSpecifier.CompleteAtClient:
                    return "Complete at client";

                case StateSpecifier.CompleteAtServer:
                    return "Complete at server";
            }
            // Fall back to the enum name itself
            return State.ToString();
        }
    }
}
