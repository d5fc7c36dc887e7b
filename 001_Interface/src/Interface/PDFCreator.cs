using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using sharpPDF;
using sharpPDF.Enumerators;
using UnityEngine;

namespace Interface
{
    /// <summary>
    /// Writes the chart panel's report as a PDF: the practitioner, the patient, the module, then
    /// one row per session with the values of the chosen parameters, and the sessions' comments.
    /// </summary>
    public class PDFCreator : MonoBehaviour
    {
        public IEnumerator CreatePDF(Practionner practionner, Patient patient, AModule module, List<Session> sessions, List<string> parameterNames, string path, bool autoOpen)
        {
            bool french = LocalizationManager.CurrentLanguage == "French";
            pdfDocument document = new pdfDocument("Report", practionner.UserInformations.FirstName + " " + practionner.UserInformations.LastName, false);
            pdfPage page = document.addPage(2339, 1654);
            pdfColor black = new pdfColor("000000");
            pdfColor white = new pdfColor("FFFFFF");

            page.addText(practionner.UserInformations.FirstName + " " + practionner.UserInformations.LastName, 16, page.height - 40, predefinedFont.csHelveticaBold, 36);
            page.addText(practionner.UserInformations.Address, 16, page.height - 80, predefinedFont.csHelvetica, 24);
            page.addText((practionner.UserInformations.ZipCode == -1 ? string.Empty : practionner.UserInformations.ZipCode.ToString()) + " " + practionner.UserInformations.City, 16, page.height - 110, predefinedFont.csHelvetica, 24);
            page.addText(practionner.UserInformations.PhoneNumber, 16, page.height - 140, predefinedFont.csHelvetica, 24);
            page.addText(practionner.UserInformations.Mail, 16, page.height - 170, predefinedFont.csHelvetica, 24);

            pdfTable tablePatient = NewTable(black, white);
            tablePatient.tableHeader.addColumn(new pdfTableColumn(patient.UserInformations.FirstName + " " + patient.UserInformations.LastName, predefinedAlignment.csLeft, page.width - 32));
            foreach (string line in new[] { patient.BirthDate.HasValue ? InterfaceManager.DateToBirthDate(patient.BirthDate.Value) : string.Empty, patient.Pathology, InterfaceManager.GetModuleName(module) })
            {
                pdfTableRow row = tablePatient.createRow();
                row[0].columnValue = line;
                tablePatient.addRow(row);
            }
            page.addTable(tablePatient, 16, page.height - 250);

            int columnWidth = (page.width - 32) / (parameterNames.Count + 1);
            pdfTable tableSessions = NewTable(black, white);
            tableSessions.tableHeader.addColumn(new pdfTableColumn(french ? "Séance" : "Session", predefinedAlignment.csLeft, columnWidth));
            foreach (string name in parameterNames)
                tableSessions.tableHeader.addColumn(new pdfTableColumn(name, predefinedAlignment.csLeft, columnWidth));
            pdfTable tableComments = NewTable(black, white);
            tableComments.tableHeader.addColumn(new pdfTableColumn(french ? "Commentaires" : "Notes", predefinedAlignment.csLeft, page.width - 32));
            foreach (Session session in sessions)
            {
                string date = session.BeginDate.HasValue ? InterfaceManager.DateToString(session.BeginDate.Value) : string.Empty;
                pdfTableRow row = tableSessions.createRow();
                row[0].columnValue = date;
                for (int i = 0; i < parameterNames.Count; i++)
                {
                    AParameter parameter = Find(session.OutputValues, parameterNames[i]) ?? Find(session.InputValues, parameterNames[i]);
                    row[i + 1].columnValue = parameter == null ? "-" : parameter.Prefix + InterfaceManager.GetStringFromParameter(parameter) + parameter.Suffix;
                }
                tableSessions.addRow(row);
                if (!string.IsNullOrEmpty(session.Comment))
                {
                    pdfTableRow comment = tableComments.createRow();
                    comment[0].columnValue = date + " : " + session.Comment;
                    tableComments.addRow(comment);
                }
            }
            page.addTable(tableSessions, 16, page.height - 450);
            page.addTable(tableComments, 16, page.height - 500 - 40 * (sessions.Count + 1));

            document.createPDF(path);
            yield return null;

            if (autoOpen)
                Application.OpenURL(path);
        }

        private static pdfTable NewTable(pdfColor black, pdfColor white)
        {
            pdfTable table = new pdfTable();
            table.borderSize = 0;
            table.borderColor = white;
            table.tableHeaderStyle = new pdfTableRowStyle(predefinedFont.csHelveticaBold, 30, black, white);
            table.rowStyle = new pdfTableRowStyle(predefinedFont.csHelvetica, 26, black, white);
            return table;
        }

        /// <summary>
        /// The parameter whose name, in the current language, is the one given.
        /// </summary>
        private static AParameter Find(SettingsManager settings, string name)
        {
            foreach (AParameter parameter in settings.SessionParametersManager.ParameterManager.Parameters.Values)
            {
                string label;
                if (parameter.Name.TryGetValue(LocalizationManager.CurrentLanguage, out label) && label == name)
                    return parameter;
            }
            return null;
        }
    }
}
