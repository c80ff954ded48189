/*
 * Builds HTML e-mail bodies as plain strings. Alert bodies go through Generate with a title
 * colour, statistics reports are built in a StringBuilder, and both end with the same Footer. The
 * subject, message, server name and dates pass through WebUtility.HtmlEncode, and Lines also turns
 * line breaks into <br>.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text;
using BOSCommon.Common;
using BOSCommon.Helpers;

namespace DorroFen.Helpers
{
    /// <summary>
    /// HTML bodies of the e-mails a user gets: forwarded alerts and statistics reports. Every text
    /// from outside is HTML-encoded.
    /// </summary>
    public static class EmailGenerator
    {
        public static string GenerateAlertEmail(string subject, string message, string serverName)
        {
            // Amber title; the critical variant differs only in its colour.
            return Generate(subject, message, serverName, "#E8A317");
        }

        /// <summary>As an alert, with a red title.</summary>
        public static string GenerateCriticalAlertEmail(string subject, string message, string serverName)
        {
            return Generate(subject, message, serverName, "#D11A1A");
        }

        /// <summary>
        /// A report of one logged value over a period: minimum, maximum, average and sum.
        /// </summary>
        public static string GenerateStatisticReport(string subject, string message, DateTime startTime, DateTime endTime, StatisticsData statValues, string serverName)
        {
            StringBuilder body = new StringBuilder();
            body.Append("<h2>").Append(WebUtility.HtmlEncode(subject)).Append("</h2>");
            if (!string.IsNullOrEmpty(message))
                body.Append("<p>").Append(Lines(message)).Append("</p>");

            // Dates use the current culture's "g" pattern, so the server's regional settings
            // decide how they look.
            body.Append("<p>Period: ").Append(WebUtility.HtmlEncode(startTime.ToString("g", CultureInfo.CurrentCulture)))
                .Append(" - ").Append(WebUtility.HtmlEncode(endTime.ToString("g", CultureInfo.CurrentCulture))).Append("</p>");

            if (statValues != null)
            {
                // Without a property name the heading is the object name alone; for example,
                // object Meter with property Power gives "Meter.Power".
                string name = string.IsNullOrEmpty(statValues.PropertyName) ? statValues.ObjectName : statValues.ObjectName + "." + statValues.PropertyName;
                body.Append("<table border=\"1\" cellpadding=\"4\" cellspacing=\"0\">")
                    .Append("<tr><th colspan=\"2\">").Append(WebUtility.HtmlEncode(name ?? "")).Append("</th></tr>")
                    .Append(Row("Minimum", statValues.MinValue))
                    .Append(Row("Maximum", statValues.MaxValue))
                    .Append(Row("Average", statValues.AverageValue))
                    .Append(Row("Sum", statValues.SumValue))
                    .Append("</table>");
            }

            body.Append(Footer(serverName));
            return body.ToString();
        }

        private static string Generate(string subject, string message, string serverName, string titleColor)
        {
            return "<h2 style=\"color:" + titleColor + "\">" + WebUtility.HtmlEncode(subject) + "</h2>" +
                   "<p>" + Lines(message) + "</p>" +
                   Footer(serverName);
        }

        private static string Row(string label, double value)
        {
            // Labels are fixed texts and a formatted number holds no markup, so neither is
            // encoded; "0.##" keeps at most two decimals, so 3.14159 shows as 3.14 and 2.0 as 2.
            return "<tr><td>" + label + "</td><td>" + value.ToString("0.##", CultureInfo.CurrentCulture) + "</td></tr>";
        }

        private static string Lines(string text)
        {
            // Encoding runs before the replacements so the inserted <br> tags stay markup; "\r\n"
            // is replaced first so a Windows line break leaves no stray "\r".
            return WebUtility.HtmlEncode(text ?? "").Replace("\r\n", "<br>").Replace("\n", "<br>");
        }

        private static string Footer(string serverName)
        {
            // A null server name becomes empty text; the link target comes from
            // BOSUrls.WebsiteUrl.
            return "<p>Sent from " + WebUtility.HtmlEncode(serverName ?? "") + " by <a href=\"" + BOSUrls.WebsiteUrl + "\">RenriLia</a> bOS</p>";
        }
    }
}
