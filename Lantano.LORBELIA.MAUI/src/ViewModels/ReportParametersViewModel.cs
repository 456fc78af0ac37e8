using System.Collections.ObjectModel;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    /// <summary>
    /// The report parameter popup: the languages a report can be printed in and the parameters
    /// the server asks for, which the user fills in before printing.
    /// </summary>
    public class ReportParametersViewModel : BaseViewModel
    {
        public ObservableCollection<Lang> ReportLangList { get; set; }

        public ReportParameterPage ParameterPage { get; set; }

        /// <summary>
        /// The report to print comes under "ReportParams", as the page that opens the popup set it.
        /// </summary>
        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            ReportParams = (ReportParameters)otherParams["ReportParams"];
        }

        protected override async Task LoadData(bool initializing)
        {
            ReportLangList = await LORBELIARestApi.LangGetList();
            OnPropertyChanged(nameof(ReportLangList));

            var parameters = await LORBELIARestApi.ReportGetParameters(ReportParams.ReportName);
            // Lookup parameters offer the values that their stored SQL command returns.
            foreach (var parameter in parameters.Where(x => x.SQLID != null))
                await parameter.FillValueList();

            // The report is printed in the user's language unless another one is picked.
            ParameterPage = new ReportParameterPage
            {
                ReportName = ReportParams.ReportName,
                RepLang = ReportLangList.FirstOrDefault(x => x.Code == Settings.UserLangCode),
                Parameters = parameters
            };
            OnPropertyChanged(nameof(ParameterPage));
        }

        /// <summary>
        /// The popup's result: the page's report and file name, with the document, the language and
        /// every parameter as "Code=value" fragments for the server.
        /// </summary>
        public ReportParameters GetReportParameters()
        {
            var values = new List<string>
            {
                "ID=" + Utils.FormatString(ReportParams.DocumentID?.ToString()),
                "Lang=" + Utils.FormatString(ParameterPage.RepLang?.Code)
            };
            values.AddRange(ParameterPage.Parameters.Select(x => x.GetParamValue()));

            return new ReportParameters
            {
                ReportName = ReportParams.ReportName,
                DocumentID = ReportParams.DocumentID,
                FileName = ReportParams.FileName,
                Parameters = string.Join(", ", values),
                IsCancel = false
            };
        }
    }
}
