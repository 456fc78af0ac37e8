/*
 * Handles taps and list events on the quotation detail page. Tapping any header label switches the
 * current quotation into edit mode through the view model. Tapping a sales item toggles the
 * quotation's IsExpanded flag, and the sizing handler reads that flag to choose the group header
 * height. DisableTopLevelUnevenRows collapses and then re-expands each top-level group so the list
 * measures its rows again.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Models.Common;
using Lantano.LORBELIA.MAUI.ViewModels;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class QuotationDetailPage : BasePage<QuotationDetailViewModel>
{
    #region EVENTS
    private void LblPayer_Tapped(object sender, TappedEventArgs e)
    {
        // The null-conditional skips the assignment when no quotation is loaded, but ViewModel
        // itself must already be set.
        ViewModel!.Quotation?.CanEditQuotation = true;
    }        

    private void LblStatus_Tapped(object sender, TappedEventArgs e)
    {
        ViewModel!.Quotation?.CanEditQuotation = true;
    }    

    private void LblIssueDate_Tapped(object sender, TappedEventArgs e)
    {
        ViewModel!.Quotation?.CanEditQuotation = true;
    }    

    private void LblValidity_Tapped(object sender, TappedEventArgs e)
    {
        ViewModel!.Quotation?.CanEditQuotation = true;
    }      

    private void LblVesselName_Tapped(object sender, TappedEventArgs e)
    {
        ViewModel!.Quotation?.CanEditQuotation = true;
    }

    private void LblVoyage_Tapped(object sender, TappedEventArgs e)
    {
        ViewModel!.Quotation?.CanEditQuotation = true;
    }    
    #endregion

    #region EVENTS - QuotationSalesExpandable
    // 打开或关闭右侧edit&delete
    private void QuotationSalesItemView_ExpandableQuotationTapped(object sender, EventArgs e)
    {
        if (sender is QuotationSalesItemView quotationSalesItemView)
        {
            if (quotationSalesItemView.BindingContext is QuotationSales quotationSales)
            {
                // Toggles the expansion of the whole quotation rather than of the tapped item, so
                // every group header sized from this flag changes together.
                ViewModel!.Quotation!.IsExpanded = !ViewModel.Quotation!.IsExpanded;
            }
        }
    }
    #endregion

    private void DisableTopLevelUnevenRows(object sender, EventArgs e)
    {
        // If the list view is null, this yields null and the handler does nothing.
        var groupResult = lvQuotationSales?.DataSource.DisplayItems;

        if (groupResult != null)
        {
            foreach (var group in groupResult)
            {
                // Display items that are not group results are skipped.
                var topLevelGroup = group as GroupResult;
                if (topLevelGroup == null) continue;

                // 1. 设为不展开，触发默认行高 UnevenRow 计算
                lvQuotationSales!.DataSource.ExpandCollapseGroup(topLevelGroup, GroupExpandState.Collapsed);

                // 2. 展开回来
                lvQuotationSales.DataSource.ExpandCollapseGroup(topLevelGroup, GroupExpandState.Expanded);
            }
        }
    }

    private void LvQuotationSales_ItemSizing1(object sender, ItemSizingEventArgs e)
    {
        if (e.Item is GroupResult group)
        {
            // The group key must be a Quotation. For example, IsExpanded true gives 63 and false
            // gives 32, while non-group items keep their default height.
            if ((group.Key as Quotation)!.IsExpanded)
            {
                e.Height = 63; // 展开行高，可以改这个值
            }
            else
            {
                e.Height = 32; // 收起行高，可以改这个值
            }
        }   
    }

    private void FavoriteButton_Clicked(object sender, EventArgs e)
    {
        // Only a SwipedSalesItem context is toggled, and IsKey is flipped through the ISalesItem
        // interface.
        if ((sender as SfButton)!.BindingContext is SwipedSalesItem item)
        {
            (item as ISalesItem).IsKey = !(item as ISalesItem).IsKey;
        }
    }

    private void LblTerm_Tapped(object sender, TappedEventArgs e)
    {
    }
}
