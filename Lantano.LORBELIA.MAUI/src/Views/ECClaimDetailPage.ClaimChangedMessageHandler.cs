/*
 * Keeps the claim detail page's controls in step with the claim held by its view model. The
 * constructor wires the binding-context change to set the menu item's visibility and run Init. It
 * registers handlers on the default WeakReferenceMessenger for claim-changed, dropdown-loaded,
 * supplier, stock code and business unit messages. These refresh labels, pickers and claim fields,
 * mostly only when the message names the bound claim. A static ClaimUpdateEventArgs.Changed event
 * swaps in the latest ECClaim for the view model's Id. The invoice-received checkbox maps between
 * a nullable checked state and the claim's integer flag.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.Shapes;
using Lantano.LORBELIA.MAUI.Constants;
using Lantano.LORBELIA.MAUI.Helpers;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Resources.Fonts;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.Services.Interfaces;
using Lantano.LORBELIA.MAUI.Utils;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{
    public ECClaimDetailPage()
    {
        InitializeComponent();

        // Runs each time the view model is set or replaced. An online view model hides the menu
        // item before Init is awaited.
        this.BindingContextChanged += async (s, e) =>
        {
            if (BindingContext is BaseViewModel vm)
            {
                if (vm.IsOnline)
                {
                    hideMenuItem.IsVisible = false;
                }
            }

            await ((ECClaimDetailViewModel)BindingContext).Init();
        };

        // The messenger holds the page weakly and hands it back as r, so this registration alone
        // does not keep the page alive.
        WeakReferenceMessenger.Default.Register<ECClaimDetailPage, ECClaimChangedMessage>(this, (r, m) =>
        {
            if (r.BindingContext != null && ((ECClaimDetailViewModel)r.BindingContext).Claim != null)
            {
                var eclaim = ((ECClaimDetailViewModel)r.BindingContext).Claim;

                // Each cost label shows the claim's currency in brackets; a Currency of "EUR"
                // gives "(EUR)".
                EstimatedCostLabel.Text = $"({eclaim.Currency})";
                SupplierCostLabel.Text = $"({eclaim.Currency})";
                TransportCostLabel.Text = $"({eclaim.Currency})";
                EstSpecProvisionLabel.Text = $"({eclaim.Currency})";
                ActSpecProvisionLabel.Text = $"({eclaim.Currency})";
            }

            if (r.BindingContext != null && ((ECClaimDetailViewModel)r.BindingContext).ClaimRequestList != null)
            {
                // The single-request layout binds only to the first request, or to null when the
                // list is empty.
                r.SingleRequestLayout.BindingContext = ((ECClaimDetailViewModel)r.BindingContext).ClaimRequestList.FirstOrDefault();
            }

            r.InvoiceReceivedCheckBox.CheckedChanged += r.IsInvoiceReceived_SfCheckBox_CheckChanged;
            r.InvoiceReceivedCheckBox.BindingContextChanged += r.SfCheckBox_BindingContextChanged;

            if (r.BindingContext is ECClaimDetailViewModel vm && vm.Claim != null)
            {
                // The item is hidden only when online, the status value is "OPEN" and
                // PurchaseOrderID is exactly an empty string; a null PurchaseOrderID does not
                // equal "" and falls to the visible branch. A WidthRequest of 0 collapses the
                // item's space, and 160 restores it.
                if (vm.IsOnline && (vm.Claim.ClaimStatus.Cmpval == "OPEN" && vm.Claim.PurchaseOrderID == ""))
                {
                    hideMenuItem.IsVisible = false;
                    hideMenuItem.WidthRequest = 0;
                }
                else
                {
                    hideMenuItem.IsVisible = true;
                    hideMenuItem.WidthRequest = 160;
                }
            }

            if (r.BindingContext is ECClaimDetailViewModel cvm && cvm.Claim != null)
            {
                // The resets below apply only when the message carries the bound claim's Id.
                if (m.Value.Id == cvm.Claim.Id)
                {
                    if (!string.IsNullOrEmpty(m.Value.BusinessUnit))
                    {
                        // Narrows countries to those of the message's business unit; a null or
                        // empty unit leaves the current list as it is.
                        r.CountryOfOriginPicker.ItemsSource = cvm.BUCountryList.Where(x => x.BusinessUnit == m.Value.BusinessUnit).ToList();
                    }

                    // A null date in the message clears the picker explicitly, so it stops showing
                    // an earlier claim's date.
                    if (m.Value.TargetDate == null)
                    {
                        r.TargetDatePicker.Date = null;
                    }
                    
                    if (m.Value.ExpectedShipdate == null)
                    {
                        r.ExpShipDatePicker.Date = null;
                    }

                    r.DataForm.CurrentIndex = Lantano.LORBELIA.MAUI.Constants.DataFormConstants.GotoFirstItemIndex;
                }
            }
        });

        WeakReferenceMessenger.Default.Register<ECClaimDetailPage, MSTDropDownsLoadedMessage>(this, (r, m) =>
        {
            if (r.BindingContext is ECClaimDetailViewModel cvm)
            {
                if (cvm.CountryList != null)
                {
                    // Finds the first entry with empty or nil text, or null if there is none. Both
                    // that entry and the nil text are then marked invalid, so a blank choice is
                    // rejected.
                    var emptyCountry = cvm.CountryList.Where(x => string.IsNullOrEmpty(x.Text) || x.Text == AppConstants.NilPicklistValueText).FirstOrDefault();
                    r.CountryOfOriginPicker.ItemsSource = cvm.CountryList;
                    r.CountryOfOriginPicker.InvalidValues = new List<object> { emptyCountry, AppConstants.NilPicklistValueText };
                }
            }
        });

        WeakReferenceMessenger.Default.Register<ECClaimDetailPage, ClaimSupplierUpdateMessage>(this, (r, m) =>
        {
            if (r.BindingContext is ECClaimDetailViewModel cvm)
            {
                // With no payload, m.Value?.ClaimNo is null and the message is ignored.
                if (m != null && m.Value?.ClaimNo == cvm.Claim.Id)
                {
                    cvm.Claim.ClientID = m.Value.ClientID;
                    // The original picklist uses the client id as both Litval and Cmpval and the
                    // supplier name as display text.
                    cvm.ClientOriginal = new Picklist { Litval = m.Value.ClientID, Cmpval = m.Value.ClientID, Text = m.Value.Name };

                    // A null ContactID leaves the existing team member untouched.
                    if (m.Value.ContactID != null)
                    {
                        cvm.Claim.ClientTeamMember = m.Value.ContactID;
                    }
                }
            }
            else
            {
                // With no claim view model bound, the service container's view model is updated
                // and bound to the data form instead, without checking the claim id.
                var vm = ServiceHelper.GetService<ECClaimDetailViewModel>();
                vm.ClientOriginal.Litval = m.Value.ClientID;
                vm.ClientOriginal.Cmpval = m.Value.ClientID;
                vm.ClientOriginal.Text = m.Value.Name;
                r.DataForm.BindingContext = vm;
                if (vm.Claim != null)
                {
                    vm.Claim.ClientID = m.Value.ClientID;
                    if (m.Value.ContactID != null)
                    {
                        vm.Claim.ClientTeamMember = m.Value.ContactID;
                    }
                }
            }
        });

        WeakReferenceMessenger.Default.Register<ECClaimDetailPage, ClaimStockCodeUpdateMessage>(this, (r, m) =>
        {
            if (r.BindingContext is ECClaimDetailViewModel cvm)
            {
                if (m != null && m.Value?.ClaimNo == cvm.Claim.Id)
                {
                    var stockCode = m.Value.StockCode;
                    // Writes happen only when the code differs, so a repeated message does not
                    // rebuild the original picklist or reset the picker text.
                    if (cvm.Claim.StockCode != stockCode)
                    {
                        cvm.Claim.StockCode = stockCode;
                        cvm.StockCodeOriginal = new Picklist { Litval = stockCode, Cmpval = stockCode, Text = stockCode };
                        r.StockCodePicker.Text = stockCode;
                    }
                }
            }
        });

        WeakReferenceMessenger.Default.Register<ECClaimDetailPage, ClaimBusinessUnitUpdateMessage>(this, (r, m) =>
        {
            if (r.BindingContext is ECClaimDetailViewModel cvm && m != null && m.Value?.ClaimNo == cvm.Claim.Id)
            {
                var bu = m.Value.SupplierBusinessUnit;
                // As with stock code, an unchanged unit causes no writes.
                if (cvm.Claim.SupplierBusinessUnit != bu)
                {
                    cvm.Claim.SupplierBusinessUnit = bu;
                    cvm.ClaimBusinessUnitOriginal = new Picklist { Litval = bu, Cmpval = bu, Text = bu };
                    r.SupplierBusinessUnitPicker.Text = bu;
                }
            }
        });

        // Swaps the claim when args.Data has an entry keyed by the view model's Id; the first
        // ECClaim in that entry wins, and other items are ignored.
        EventHandler<ClaimUpdatedEventArgs> onLatestClaimsUpdated = (sender, args) =>
        {
            if (this.BindingContext is ECClaimDetailViewModel d)
            {
                if (args != null && args.Data != null && args.Data.ContainsKey(d.Id))
                {
                    if (args.Data[d.Id].OfType<ECClaim>().FirstOrDefault() is { } latestEClaim)
                    {
                        d.Claim = latestEClaim;
                    }
                }
            }
        };

        ClaimUpdateEventArgs.Changed += onLatestClaimsUpdated;
        // Removing before adding leaves exactly one subscription whether the page loads first
        // after construction or again after Unloaded removed it. Removing a handler that is not
        // subscribed does nothing.
        this.Loaded += (s, e) =>
        {
            ClaimUpdateEventArgs.Changed -= onLatestClaimsUpdated;
            ClaimUpdateEventArgs.Changed += onLatestClaimsUpdated;
        };
        this.Unloaded += (s, e) => ClaimUpdateEventArgs.Changed -= onLatestClaimsUpdated;
    }

    private void IsInvoiceReceived_SfCheckBox_CheckChanged(object? sender, Syncfusion.Maui.Buttons.CheckChangedEventArgs e)
    {
        if (this.BindingContext is ECClaimDetailViewModel cvm && e?.IsChecked != null)
        {
            // Checked stores 1 and unchecked stores 0; an indeterminate null state leaves the
            // stored value unchanged.
            cvm.Claim.InvoiceReceived = e.IsChecked == true ? 1 : 0;
        }
    }

    private void SfCheckBox_BindingContextChanged(object? sender, EventArgs e)
    {
        // The read is queued on the page's dispatcher rather than run inline inside the
        // binding-context change.
        _ = this.Dispatcher.DispatchAsync(() =>
        {
            if (sender is Syncfusion.Maui.Buttons.SfCheckBox checkbox &&
                            checkbox.BindingContext is ECClaimDetailViewModel cvm)
            {
                // A stored 1 checks the box, any other number unchecks it, and null shows the
                // indeterminate state.
                var invoiceReceived = (int?)cvm.Claim.InvoiceReceived;
                if (invoiceReceived != null)
                {
                    checkbox.IsChecked = invoiceReceived == 1;
                }
                else
                {
                    checkbox.IsChecked = null;
                }
            }
        });
    }
}
