/*
 * Backs an entry form for recording chemicals placed in interim storage. LoadData finds the user's
 * factory for this module and fills the operator and material lists from it. Choosing an operator
 * or material then drives LoadShift and LoadTankType, which load a dependent list and reset the
 * dependent selection. SaveButtonClicked checks the mandatory fields, sends the record with the
 * factory, and on success clears the entered values but keeps the factory and loaded lists.
 */
using System.Collections.ObjectModel;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public class TMInterimStorageViewModel : BaseViewModel
{
	/// <summary>
	/// Last operator and material whose dependent lists were loaded; a repeated call with the same
	/// ID returns without a service call and without resetting the current selection.
	/// </summary>
	private Guid? shiftOperator, currMaterial;

	public TMInterimStorageViewModel()
	{
	}

	public TMInterimStorage InterimStorage { get; } = new();

	public bool IsFactorySet
		=> InterimStorage.Factory != Guid.Empty;

	public bool IsSavePending { get; set; } = false;

	public ObservableCollection<GuidRecord> OperatorList { get; set; }
	
	public ObservableCollection<GuidRecord> ShiftList { get; set; }

	public ObservableCollection<GuidRecord> MaterialList { get; set; }

	public ObservableCollection<GuidRecord> TankTypeList { get; set; }

	public ObservableCollection<string> BatchNoList { get; set; }

	protected override async Task LoadData(bool initializing)
	{
		if (!initializing)
			await LORBELIARestApi.CheckAccessibility();

		// The factory is resolved first because both list queries that follow are filtered by it.
		InterimStorage.Factory = await LORBELIARestApi.TMFactoryGetByUserAndModule((int)TMModules.InterimStorageofChemicals);
		OperatorList = await LORBELIARestApi.TMOperatorGetRecordsByFactoryAndModule(InterimStorage.Factory, (int)TMModules.InterimStorageofChemicals);
		OnPropertyChanged(nameof(OperatorList));
		MaterialList = await LORBELIARestApi.TMChemMaterialGetRecordsByFactory(InterimStorage.Factory);
		OnPropertyChanged(nameof(MaterialList));

		OnPropertyChanged(nameof(InterimStorage));
		// IsFactorySet is computed from Factory, so its change has to be raised explicitly here.
		OnPropertyChanged(nameof(IsFactorySet));
	}

	public async Task LoadShift(Guid? operatorID)
	{
		if (shiftOperator != operatorID)
		{
			shiftOperator = operatorID;
			// A cleared operator yields an empty list without a service call, and the previous
			// shift is cleared.
			ShiftList = operatorID == null ? [] :
				await LORBELIARestApi.TMChemShiftGetRecordsByOperator(operatorID);
			OnPropertyChanged(nameof(ShiftList));
			// The first shift is preselected; for example, switching to an operator with three
			// shifts selects the first of the three.
			if (ShiftList.Count > 0)
				InterimStorage.Shift = ShiftList[0];
			else
				InterimStorage.Shift = null;
			OnPropertyChanged(nameof(InterimStorage));
		}
	}

	public async Task LoadTankType(Guid? materialID)
	{
		if (currMaterial != materialID)
		{
			currMaterial = materialID;
			TankTypeList =
				await LORBELIARestApi.TMTankTypeGetRecordsByFactoryAndChemMaterial(InterimStorage.Factory, materialID);
			OnPropertyChanged(nameof(TankTypeList));
			// Unlike LoadShift, a null material is passed to the service as is, and the tank type
			// is cleared on every material change so it cannot carry over from the previous
			// material.
			InterimStorage.TankType = null;
			OnPropertyChanged(nameof(InterimStorage));
		}
	}

	public async Task LoadBatchNo()
	{
		BatchNoList = await LORBELIARestApi.TMInterimStorageBatchNoGetList();
		OnPropertyChanged(nameof(BatchNoList));
	}

	public async Task SaveButtonClicked()
	{
		// Shift and Description are optional; the save is only attempted once operator, material,
		// tank type and a non-empty batch number are set.
		if (InterimStorage.Operator?.ID == null
			|| InterimStorage.Material?.ID == null
			|| InterimStorage.TankType?.ID == null
			|| string.IsNullOrEmpty(InterimStorage.BatchNo))
		{
			await Utils.DisplayInfo("Fill all mandatory fields.");
			return;
		}
		IsBusy = true;
		IsSavePending = true;
		OnPropertyChanged(nameof(IsSavePending));
		try
		{
			await LORBELIARestApi.CheckAccessibility();
			await LORBELIARestApi.TMInterimStorageSave(InterimStorage.Factory,
				InterimStorage.Operator?.ID,
				InterimStorage.Shift?.ID,
				InterimStorage.Material?.ID,
				InterimStorage.TankType.ID,
				InterimStorage.BatchNo,
				InterimStorage.Description
			);
			IsSavePending = false;
			// Factory and the loaded lists are kept, so another record can be entered straight
			// away.
			InterimStorage.Operator = null;
			InterimStorage.Shift = null;
			InterimStorage.Material = null;
			InterimStorage.TankType = null;
			InterimStorage.BatchNo = null;
			InterimStorage.Description = null;
			OnPropertyChanged(nameof(InterimStorage));
		}
		catch (Exception ex)
		{
			// The inner exception's message is shown in preference to the outer one when it
			// exists.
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
