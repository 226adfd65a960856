/*
 * Carries an error text as the detail of a WCF fault; only the Message property is a data member,
 * so that text is all a client receives.
 */
using System;
using System.Runtime.Serialization;

namespace valreza.Workflow.Admin.ObservationLayer
{
    [DataContract]
    public class ObserverConnectionFault
    {
        String _report;

        public ObserverConnectionFault(string message)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            _report = message;
        }
        public ObserverConnectionFault(Exception innerException)
        {
            if (innerException == null)
                throw new ArgumentNullException("innerException");

            _report = innerException.Message;
        }

        /// <summary>
        /// Joins the two texts with a space, for example msg "DB" and inner message "timeout" give
        /// "DB timeout"; a null msg is concatenated as empty, leaving a leading space.
        /// </summary>
        public ObserverConnectionFault(string msg, Exception innerException)
        {
            if (innerException == null)
                throw new ArgumentNullException("innerException");

            _report = msg + " " + innerException.Message;
        }

        [DataMember]
        public String Message
        {
            get { return _report; }
            set { _report = value; }
        }
    }
}
