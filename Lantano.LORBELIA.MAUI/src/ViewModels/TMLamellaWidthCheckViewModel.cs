/*
 * Backs a form that records lamella width measurements for a chosen wool material variant.
 * LoadData finds the user's factory and fills the operator and variant lists, and
 * LoadWidthCheckDetail then builds blank rows to match the row count reported for the selected
 * variant. SaveButtonClicked parses each row's text cells through CheckDouble into their numeric
 * counterparts and gathers every error into one message. It sends the rows only when there are no
 * errors, and after a successful save it rebuilds the rows empty for the same variant.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public class TMLamellaWidthCheckViewModel : BaseViewModel
{
	public bool IsSavePending { get; set; } = false;

	public TMLamellaWidthCheck LamellaWidthCheck { get; set; } = new();

	public ObservableCollection<GuidRecord> OperatorList { get; set; }

	public ObservableCollection<GuidRecord> WoolMaterialVariantList { get; set; }

	public ObservableCollection<TMLamellaWidthCheckRow> LamellaWidthCheckDetail { get; set; } = new();

	public DataTemplate DetailTemplate { get; set; } = new();

	public bool DoMeasurement { get; set; } = false;
	public bool IsLoading { get; set; } = false;

	public TMLamellaWidthCheckViewModel()
	{
		DoMeasurement = false;
	}

	protected override async Task LoadData(bool initializing)
	{
		if (!initializing)
			await LORBELIARestApi.CheckAccessibility();
		LamellaWidthCheck.Factory = await LORBELIARestApi.TMFactoryGetByUserAndModule((int)TMModules.LamellaWidthCheck);
		OperatorList = await LORBELIARestApi.TMOperatorGetRecordsByFactoryAndModule(LamellaWidthCheck.Factory, (int)TMModules.LamellaWidthCheck);
		OnPropertyChanged(nameof(OperatorList));
		WoolMaterialVariantList = await LORBELIARestApi.TMWoolMaterialVariantGetRecordsByFactory(LamellaWidthCheck.Factory);
		OnPropertyChanged(nameof(WoolMaterialVariantList));

		OnPropertyChanged(nameof(LamellaWidthCheck));
	}

	public async Task LoadWidthCheckDetail()
	{
		IsLoading = true;
		OnPropertyChanged(nameof(IsLoading));
		try
		{
			LamellaWidthCheckDetail.Clear();
			// The grid is rebuilt from the row count alone, numbered from 1; a count of 3 gives
			// rows 1, 2 and 3, and a count of 0 leaves it empty, which SaveButtonClicked rejects.
			int rowCnt = await LORBELIARestApi.TMWoolMaterialVariantGetRowCount(LamellaWidthCheck.WoolMaterialVariant?.ID);
			for (int i = 1; i <= rowCnt; i++)
			{
				LamellaWidthCheckDetail.Add(new TMLamellaWidthCheckRow() { RowNo = i });
			}
		}
		finally
		{
			// IsLoading is cleared even when the row count call throws; the exception still
			// reaches the caller.
			IsLoading = false;
			OnPropertyChanged(nameof(IsLoading));
		}
	}

	#region Measurement Procedure
	/// <summary>
	/// Returns an empty string when the value is empty or valid, and otherwise one
	/// newline-terminated message, so callers can append the results and test the total length. The
	/// value is parsed in the current culture with NumberStyles.Any. Values above 99999 are
	/// rejected, but negatives are not. width is 0 for an empty or unparsable value.
	/// </summary>
	private string CheckDouble(int row, string column, string value, out double width)
	{
		width = 0;
		if (string.IsNullOrEmpty(value))
			return "";
		if (!double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out width))
			return $"Column {column} in row {row}: Incorrect number format in Measured Width field.\n";
		else if (width > 99999)
			return $"Column {column} in row {row}: Number is too large.\n";
		return "";
	}
	#endregion

	public async Task SaveButtonClicked()
	{
		if (LamellaWidthCheck.Operator?.ID == null
			|| LamellaWidthCheck.WoolMaterialVariant?.ID == null
			|| LamellaWidthCheckDetail.Count <= 0)
		{
			await Utils.DisplayInfo("Fill all mandatory fields.");
			return;
		}

		StringBuilder sb = new();
		foreach (TMLamellaWidthCheckRow row in LamellaWidthCheckDetail)
		{
			// Blank cells are reset to their default value; only filled cells are parsed and
			// overwritten.
			if (!string.IsNullOrEmpty(row.S1))
			{
				sb.Append(CheckDouble(row.RowNo, "S1", row.S1, out double width));
				row.S1D = width;
			}
			else
				row.S1D = default;
			if (!string.IsNullOrEmpty(row.S2))
			{
				sb.Append(CheckDouble(row.RowNo, "S2", row.S2, out double width));
				row.S2D = width;
			}
			else
				row.S2D = default;
			if (!string.IsNullOrEmpty(row.C1))
			{
				sb.Append(CheckDouble(row.RowNo, "C1", row.C1, out double width));
				row.C1D = width;
			}
			else
				row.C1D = default;
			if (!string.IsNullOrEmpty(row.E2))
			{
				sb.Append(CheckDouble(row.RowNo, "E2", row.E2, out double width));
				row.E2D = width;
			}
			else
				row.E2D = default;
			if (!string.IsNullOrEmpty(row.E1))
			{
				sb.Append(CheckDouble(row.RowNo, "E1", row.E1, out double width));
				row.E1D = width;
			}
			else
				row.E1D = default;
		}
		// Every cell is checked before this test, so the user sees all bad cells at once and
		// nothing is sent while any remain.
		if (sb.Length > 0)
		{
			await Utils.DisplayInfo(sb.ToString());
			return;
		}

		IsBusy = true;
		IsSavePending = true;
		OnPropertyChanged(nameof(IsSavePending));
		try
		{
			await LORBELIARestApi.CheckAccessibility();
			await LORBELIARestApi.TMLamellaWidthCheckSave(LamellaWidthCheck.Factory,
				LamellaWidthCheck.Operator.ID,
				LamellaWidthCheck.WoolMaterialVariant.ID,
				LamellaWidthCheckDetail.ToList()
				);
			IsSavePending = false;
			// Reloading gives blank rows for the same variant while operator and variant stay
			// selected; a failure here is also reported by the catch below.
			await LoadWidthCheckDetail();
			OnPropertyChanged(nameof(LamellaWidthCheck));
		}
		catch (Exception ex)
		{
			await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
		}
		finally
		{
			IsBusy = false;
			IsSavePending = false;
		}
		OnPropertyChanged(nameof(IsSavePending));
	}
}
