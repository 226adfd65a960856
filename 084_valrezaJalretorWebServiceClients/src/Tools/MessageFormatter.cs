/*
 * Turns an array of service messages into one display string. There is one overload for each
 * Message type, since the types in the JalretorIIBTransactionService, JalretorTransaction,
 * JalretorCompany, JalretorTaxCode and JalretorAdvice namespaces are distinct although their
 * members match. Every overload joins the messages as "Title > Text" lines separated by the
 * platform newline. All are static and keep no state, so they can be called from anywhere without
 * setup.
 */
using System.Linq;
using System.Text;

namespace valreza.Jalretor.WebServiceClients.Tools
{
    public class MessageFormatter
    {
        /// <summary>
        /// A null array throws NullReferenceException at the Length check. An empty array returns
        /// an empty string.
        /// </summary>
        public static string FormatMessage(JalretorIIBTransactionService.Message[] messages)
        {
            if (messages.Length > 0)
            {
                // Example: messages titled A and B with texts x and y give "A > x", a newline,
                // then "B > y". There is no trailing newline, and IsError and MessageNumber are
                // not shown.
                string result = string.Join(
                    System.Environment.NewLine,
                    messages.Select(m => string.Format("{0} > {1}", m.Title, m.Text))
                );

                return result;
            }
            else
            {
                StringBuilder msg = new StringBuilder();
                foreach (JalretorIIBTransactionService.Message m in messages)
                {
                    msg.AppendFormat("{0} IsError:{1}", m.Title, m.IsError);
                    msg.AppendLine();
                    msg.AppendFormat("{0}:{1}", m.MessageNumber, m.Text);
                    msg.AppendLine();
                }

                return msg.ToString();
            }
        }

        /// <summary>
        /// Same rules as the JalretorIIBTransactionService overload, here for JalretorTransaction
        /// messages: null throws, empty gives an empty string, otherwise one "Title &gt; Text" line
        /// per message. Keep all overloads in step when changing the format.
        /// </summary>
        public static string FormatMessage(JalretorTransaction.Message[] messages)
        {
            if (messages.Length > 0)
            {
                string result = string.Join(
                    System.Environment.NewLine,
                    messages.Select(m => string.Format("{0} > {1}", m.Title, m.Text))
                );

                return result;
            }
            else
            {
                StringBuilder msg = new StringBuilder();
                foreach (JalretorTransaction.Message m in messages)
                {
                    msg.AppendFormat("{0} IsError:{1}", m.Title, m.IsError);
                    msg.AppendLine();
                    msg.AppendFormat("{0}:{1}", m.MessageNumber, m.Text);
                    msg.AppendLine();
                }

                return msg.ToString();
            }
        }

        /// <summary>
        /// Same rules for JalretorCompany messages: null throws, empty gives an empty string,
        /// otherwise newline-joined "Title &gt; Text" lines.
        /// </summary>
        public static string FormatMessage(JalretorCompany.Message[] messages)
        {
            if (messages.Length > 0)
            {
                string result = string.Join(
                    System.Environment.NewLine,
                    messages.Select(m => string.Format("{0} > {1}", m.Title, m.Text))
                );

                return result;
            }
            else
            {
                StringBuilder msg = new StringBuilder();
                foreach (JalretorCompany.Message m in messages)
                {
                    msg.AppendFormat("{0} IsError:{1}", m.Title, m.IsError);
                    msg.AppendLine();
                    msg.AppendFormat("{0}:{1}", m.MessageNumber, m.Text);
                    msg.AppendLine();
                }

                return msg.ToString();
            }
        }

        /// <summary>
        /// Same rules for JalretorTaxCode messages: null throws, empty gives an empty string,
        /// otherwise newline-joined "Title &gt; Text" lines.
        /// </summary>
        public static string FormatMessage(JalretorTaxCode.Message[] messages)
        {
            if (messages.Length > 0)
            {
                string result = string.Join(
                    System.Environment.NewLine,
                    messages.Select(m => string.Format("{0} > {1}", m.Title, m.Text))
                );

                return result;
            }
            else
            {
                StringBuilder msg = new StringBuilder();
                foreach (JalretorTaxCode.Message m in messages)
                {
                    msg.AppendFormat("{0} IsError:{1}", m.Title, m.IsError);
                    msg.AppendLine();
                    msg.AppendFormat("{0}:{1}", m.MessageNumber, m.Text);
                    msg.AppendLine();
                }

                return msg.ToString();
            }
        }

        /// <summary>
        /// Same rules for JalretorAdvice messages: null throws, empty gives an empty string,
        /// otherwise newline-joined "Title &gt; Text" lines.
        /// </summary>
        public static string FormatMessage(JalretorAdvice.Message[] messages)
        {
            if (messages.Length > 0)
            {
                string result = string.Join(
                    System.Environment.NewLine,
                    messages.Select(m => string.Format("{0} > {1}", m.Title, m.Text))
                );

                return result;
            }
            else
            {
                StringBuilder msg = new StringBuilder();
                foreach (JalretorAdvice.Message m in messages)
                {
                    msg.AppendFormat("{0} IsError:{1}", m.Title, m.IsError);
                    msg.AppendLine();
                    msg.AppendFormat("{0}:{1}", m.MessageNumber, m.Text);
                    msg.AppendLine();
                }

                return msg.ToString();
            }
        }
    }
}
