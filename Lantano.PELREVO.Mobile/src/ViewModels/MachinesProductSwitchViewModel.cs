/*
 * Runs a two-step barcode workflow on a handheld scanner, where scans arrive as DataWedgeMessage
 * through the messenger and Step decides how each one is read. A machine scan looks up the
 * machine, the product planned for it now and that product's material list, then builds one
 * ScanBarCode row per material and selects the first. Later scans fill or replace the selected row
 * and send it for processing. Appearing and Disappearing switch the messenger registration and
 * scanner profile on and off with the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;

namespace Lantano.PELREVO.Mobile.ViewModels;
public partial class MachinesProductSwitchViewModel : BaseViewModel, IRecipient<DataWedgeMessage>
{
	private readonly IDataWedgeService dataWedgeService;
	/// <summary>
	/// One Guid per view model instance, shared by every ScanBarCode created here.
	/// </summary>
	private Guid batchID;
	/// <summary>
	/// Keeps the raw machine barcode so material rows built later carry it.
	/// </summary>
	private string machineCode = null!;

	[ObservableProperty]
	private Machine machine = null!;

	[ObservableProperty]
	private Product product = null!;

	[ObservableProperty]
	private Material material = null!;

	[ObservableProperty]
	private ScanBarCode currentCode = null!;

	/// <summary>
	/// Compared as a literal string in Receive and InfoMessage.
	/// </summary>
	private string step = "ScanMachine";

	public ObservableCollection<Material> MaterialList { get; set; } = new();
	public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

	public MachinesProductSwitchViewModel(IDataWedgeService dataWedgeService)
	{
		this.dataWedgeService = dataWedgeService;
		// The profile stays off until Appearing enables it.
		dataWedgeService.DisableProfile();
		batchID = Guid.NewGuid();
	}

	protected override async Task LoadData(bool initializing)
	{
		if (!initializing)
		{
			await RestApi.CheckAccessibility();
		}
	}

	/// <summary>
	/// As an async void messenger callback, its exceptions are caught here and shown, since no
	/// caller awaits it; a scan in any other step is ignored.
	/// </summary>
	public async void Receive(DataWedgeMessage message)
	{
		try
		{
			if (Step == "ScanMachine")
			{
				await ScanMachineCode(message.Value);
			}
			else
			if (Step == "ScanMaterialCode")
			{
				ScanMaterialCode(message.Value);
			}
		}
		catch (Exception ex)
		{
			await Utils.DisplayError(ex.Message);
		}
	}

	private async Task ScanMachineCode(string rawCode)
	{
		machineCode = rawCode;

		Machine = await RestApi.MachineGetByFilterAndBarcode("ABMR", rawCode);

		// A null result and a null ID both count as not found, so Step stays ScanMachine.
		if (Machine is null || Machine.ID == null)
		{
			await Global.ShowMessage(string.Format(AppRes.MachineWithCodeNotFound, rawCode));
			await Global.ErrorBeep();
		}
		else
		{
			// The plan is looked up for the device's current local time.
			Product = await RestApi.ProductGetFromPlanByMachineAndTime(Machine.ID, DateTime.Now);

			if (Product is null || Product.ID == null)
			{
				await Global.ShowMessage(AppRes.MachinesNoPlanFound);
				await Global.ErrorBeep();
			}
			else
			{
				MaterialList = await RestApi.ProductBOMGetList(Product.ID);

				if (MaterialList.Count == 0)
				{
					await Global.ShowMessage(string.Format(AppRes.ProductBOMEmpty, Product.Name));
					await Global.ErrorBeep();
				}
				else
				{
					var normalBackColor = Utils.FindResource<Microsoft.Maui.Graphics.Color>("LightSecondColor");
					var selectedBackColor = Utils.FindResource<Microsoft.Maui.Graphics.Color>("LightEdit2BorderColor");

					foreach (var item in MaterialList)
					{
						// Rows start without a material code; a list of three materials gives
						// three rows, the first highlighted.
						ScanBarCode code = new(batchID, "MPS", machineCode)
						{
							MachineID = Machine.ID,
							ProductID = Product.ID,
							MaterialID = item.ID,
							Material = item.Name,
							BackColor = normalBackColor
						};

						ScannedCodes.Add(code);
					}

					CurrentCode = ScannedCodes[0];
					CurrentCode.BackColor = selectedBackColor;

					Step = "ScanMaterialCode";
				}
			}
		}
	}

	private void ScanMaterialCode(string rawCode)
	{
		// A second scan for the same material replaces the row at the same index with a fresh
		// ScanBarCode that keeps the material identity, so the earlier record already in
		// Global.ScannedCodes is left as it was.
		if (CurrentCode.RawCode2 is not null)
		{
			// Обнаружен второй скан кода на одном сырье

			int index = ScannedCodes.IndexOf(CurrentCode);

			CurrentCode = new ScanBarCode(batchID, "MPS", machineCode, rawCode)
			{
				MachineID = Machine.ID,
				ProductID = Product.ID,
				MaterialID = CurrentCode.MaterialID,
				Material = CurrentCode.Material,
				BackColor = Utils.FindResource<Microsoft.Maui.Graphics.Color>("LightEdit2BorderColor")
			};

			ScannedCodes[index] = CurrentCode;
		}
		else
		{
			CurrentCode.RawCode2 = rawCode;
		}
		// Newest scans go to the front of the global list.
		Global.ScannedCodes.Insert(0, CurrentCode);

		CurrentCode.SendForProcessing();
		OnPropertyChanged(nameof(ScannedCodes));
	}

	[RelayCommand]
	private void ChooseMaterial(Guid scanID)
	{
		var normalBackColor = Utils.FindResource<Microsoft.Maui.Graphics.Color>("LightSecondColor");
		var selBackColor = Utils.FindResource<Microsoft.Maui.Graphics.Color>("LightEdit2BorderColor");

		// Clearing every highlight first leaves only the chosen row highlighted.
		foreach (var item in ScannedCodes)
		{
			if (item.BackColor != normalBackColor)
			{
				item.BackColor = normalBackColor;
			}
		}

		// Rows are matched by their ScanID.
		CurrentCode = ScannedCodes.FirstOrDefault(x => x.ScanID == scanID);
		CurrentCode.BackColor = selBackColor;
		Step = "ScanMaterialCode";
	}

	[RelayCommand]
	private void Appearing()
	{
		try
		{
			WeakReferenceMessenger.Default.Register(this);
			dataWedgeService.EnableProfile();
		}
		catch (Exception)
		{

		}
	}

	[RelayCommand]
	private void Disappearing()
	{
		try
		{
			dataWedgeService.DisableProfile();
			WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
		}
		catch (Exception)
		{

		}
	}

	/// <summary>
	/// The setter also raises InfoMessage because its text depends on step.
	/// </summary>
	public string Step
	{
		get { return step; }
		set
		{
			step = value;
			OnPropertyChanged(nameof(Step));
			OnPropertyChanged(nameof(InfoMessage));
		}
	}

	public string InfoMessage
	{
		get
		{
			if (step == "ScanMachine")
			{
				return AppRes.ScanMachineInfoLabel;
			}
			else
			if (step == "ScanMaterialCode")
			{
				// The null-conditional covers the case where no row is selected.
				return string.Format(AppRes.MachinesScanMaterialInfoLabel, CurrentCode?.Material);
			}
			else
			{
				return "Unknown Code";
			}
		}
	}
}
