/*
 * Keeps a company detail form and the view model's Company object in step by hand, through
 * code-behind event handlers. The constructor reads Company once. It uses Company to decide which
 * option panels show and which Yes/No radios start checked, and it fills in defaults when Company
 * or a field is null. After that, each radio or text handler writes one field of Company from its
 * control's current state, so data flows only from the controls back into the model. Paired radios
 * share one field, and three note entries share one Note field, so the latest change wins.
 */
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.ViewModels;
using Syncfusion.Maui.Buttons;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CompanyDetailPage : BasePage<CompanyDetailViewModel>
{
    public CompanyDetailPage()
    {
        // InitializeComponent must run first because it creates the named panels, radios and
        // entries that every following line uses; ViewModel itself is also read without a null
        // check.
        InitializeComponent();

        // A null Company or a null CommonLang counts as "ID", so a new company shows the ID panel;
        // a value such as "FR" matches neither literal and hides both panels.
        LanguageIdPanel.IsVisible = (ViewModel.Company?.CommonLang ?? "ID") == "ID";
        LanguageEnPanel.IsVisible = (ViewModel.Company?.CommonLang ?? "ID") == "EN";

        // Same pattern with "EBS" as the default; the two panels can never both be visible because
        // one string equals at most one literal.
        ExternalEbsPanel.IsVisible = (ViewModel.Company?.ExternalNo ?? "EBS") == "EBS";
        ExternalSapPanel.IsVisible = (ViewModel.Company?.ExternalNo ?? "EBS") == "SAP";

        // Both EDI number fields default to "TEST" when absent, so the TEST panel shows.
        CustomerTestPanel.IsVisible = (ViewModel.Company?.EDICustNumber ?? "TEST") == "TEST";
        CustomerProdPanel.IsVisible = (ViewModel.Company?.EDICustNumber ?? "TEST") == "PROD";

        IntermediaryTestPanel.IsVisible = (ViewModel.Company?.EDIintermedNumber ?? "TEST") == "TEST";
        IntermediaryProdPanel.IsVisible = (ViewModel.Company?.EDIintermedNumber ?? "TEST") == "PROD";

        // Each Yes/No pair is set to complements of one bool, with null treated as false, so
        // exactly one radio of the pair starts checked.
        EdiNotUsedYesRadio.IsChecked = ViewModel.Company?.EDINotUsed ?? false;
        EdiNotUsedNoRadio.IsChecked = !(ViewModel.Company?.EDINotUsed ?? false);

        SapCustomerYesRadio.IsChecked = ViewModel.Company?.IsSAPCustomer ?? false;
        SapCustomerNoRadio.IsChecked = !(ViewModel.Company?.IsSAPCustomer ?? false);

        SanctionYesRadio.IsChecked = ViewModel.Company?.IsGlobalSanctionComp ?? false;
        SanctionNoRadio.IsChecked = !(ViewModel.Company?.IsGlobalSanctionComp ?? false);

        NoRegistrationYesRadio.IsChecked = ViewModel.Company?.HasNotRegistration ?? false;
        NoRegistrationNoRadio.IsChecked = !(ViewModel.Company?.HasNotRegistration ?? false);

        // All three entries start from the same Note, with null replaced by an empty string.
        NoteEntry.Text = ViewModel.Company?.Note ?? string.Empty;
        SecondNoteEntry.Text = ViewModel.Company?.Note ?? string.Empty;
        ThirdNoteEntry.Text = ViewModel.Company?.Note ?? string.Empty;

        CategoriesEntry.Text = ViewModel.Company?.Categories ?? string.Empty;
    }

    /// <summary>
    /// Shows or hides its panel on every state change but writes CommonLang only when becoming
    /// checked; the value left on uncheck comes from the EN handler writing "EN". Company is
    /// dereferenced unchecked, so it must be non-null once the user interacts.
    /// </summary>
    private void RadioButton_Changed(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if(!LanguageIdRadio.IsChecked)
            LanguageIdPanel.IsVisible = false;
        else
        {
            LanguageIdPanel.IsVisible = true;
            ViewModel.Company.CommonLang = "ID";
        }
    }

    private void RadioButton_Changed_1(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if(!LanguageEnRadio.IsChecked)
            LanguageEnPanel.IsVisible = false;
        else
        {
            LanguageEnPanel.IsVisible = true;
            ViewModel.Company.CommonLang = "EN";
        }
    }

    /// <summary>
    /// External system pair, following the same rule: a panel toggles on every change, and the
    /// value is written only on check.
    /// </summary>
    private void RadioButton_Changed_2(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!ExternalEbsRadio.IsChecked)
            ExternalEbsPanel.IsVisible = false;
        else
        {
            ExternalEbsPanel.IsVisible = true;
            ViewModel.Company.ExternalNo = "EBS";
        }
    }

    private void RadioButton_Changed_3(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if(!ExternalSapRadio.IsChecked)
            ExternalSapPanel.IsVisible = false;
        else
        {
            ExternalSapPanel.IsVisible = true;
            ViewModel.Company.ExternalNo = "SAP";
        }
    }

    /// <summary>
    /// EDI customer pair, writing "TEST" or "PROD" to EDICustNumber.
    /// </summary>
    private void RadioButton_Changed_4(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!CustomerTestRadio.IsChecked)
            CustomerTestPanel.IsVisible = false;
        else
        {
            CustomerTestPanel.IsVisible = true;
            ViewModel.Company.EDICustNumber = "TEST";
        }
    }

    private void RadioButton_Changed_5(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if(!CustomerProdRadio.IsChecked)
            CustomerProdPanel.IsVisible = false;
        else
        {
            CustomerProdPanel.IsVisible = true;
            ViewModel.Company.EDICustNumber = "PROD";
        }
    }

    /// <summary>
    /// Intermediary pair, writing "TEST" or "PROD" to EDIintermedNumber.
    /// </summary>
    private void RadioButton_Changed_6(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!IntermediaryTestRadio.IsChecked)
            IntermediaryTestPanel.IsVisible = false;
        else
        {
            IntermediaryTestPanel.IsVisible = true;
            ViewModel.Company.EDIintermedNumber = "TEST";
        }
    }

    private void RadioButton_Changed_7(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if(!IntermediaryProdRadio.IsChecked)
            IntermediaryProdPanel.IsVisible = false;
        else
        {
            IntermediaryProdPanel.IsVisible = true;
            ViewModel.Company.EDIintermedNumber = "PROD";
        }
    }

    /// <summary>
    /// Unlike the panel radios, each Yes/No handler writes on both check and uncheck. Yes stores
    /// its own IsChecked and No stores the negation, so when one switch fires both events they
    /// store the same value in either order.
    /// </summary>
    private void RadioButton_Changed_8(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!EdiNotUsedYesRadio.IsChecked)
            ViewModel.Company.EDINotUsed = false;
        else
            ViewModel.Company.EDINotUsed = true;
    }

    /// <summary>
    /// An unchecked No radio means Yes is chosen, so EDINotUsed becomes true.
    /// </summary>
    private void RadioButton_Changed_9(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!EdiNotUsedNoRadio.IsChecked)
            ViewModel.Company.EDINotUsed = true;
        else
            ViewModel.Company.EDINotUsed = false;
    }

    /// <summary>
    /// IsSAPCustomer mirrors the Yes radio's state.
    /// </summary>
    private void SapCustomerYesRadio_Changed(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!SapCustomerYesRadio.IsChecked)
            ViewModel.Company.IsSAPCustomer = false;
        else
            ViewModel.Company.IsSAPCustomer = true;
    }

    /// <summary>
    /// Complement of the Yes handler: unchecking No stores true.
    /// </summary>
    private void SapCustomerNoRadio_Changed(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!SapCustomerNoRadio.IsChecked)
            ViewModel.Company.IsSAPCustomer = true;
        else
            ViewModel.Company.IsSAPCustomer = false;
    }

    /// <summary>
    /// An unchecked No stores true and a checked No stores false, agreeing with the Yes handler
    /// below.
    /// </summary>
    private void SanctionNoRadio_Changed(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!SanctionNoRadio.IsChecked)
            ViewModel.Company.IsGlobalSanctionComp = true;
        else
            ViewModel.Company.IsGlobalSanctionComp = false;
    }

    private void SanctionYesRadio_Changed(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!SanctionYesRadio.IsChecked)
            ViewModel.Company.IsGlobalSanctionComp = false;
        else
            ViewModel.Company.IsGlobalSanctionComp = true;
    }

    /// <summary>
    /// HasNotRegistration follows the same complement rule: checking No stores false, and
    /// unchecking No stores true.
    /// </summary>
    private void NoRegistrationNoRadio_Changed(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!NoRegistrationNoRadio.IsChecked)
            ViewModel.Company.HasNotRegistration = true;
        else
            ViewModel.Company.HasNotRegistration = false;
    }

    /// <summary>
    /// Checking Yes stores true in HasNotRegistration.
    /// </summary>
    private void NoRegistrationYesRadio_Changed(System.Object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!NoRegistrationYesRadio.IsChecked)
            ViewModel.Company.HasNotRegistration = false;
        else
            ViewModel.Company.HasNotRegistration = true;
    }

    /// <summary>
    /// Each text change overwrites Note. The other two note entries are not refreshed here, so they
    /// keep their own text while Note holds whichever entry changed last.
    /// </summary>
    private void NoteEntry_TextChanged(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        ViewModel.Company.Note = NoteEntry.Text;
    }

    private void SecondNoteEntry_TextChanged(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        ViewModel.Company.Note = SecondNoteEntry.Text;
    }

    private void ThirdNoteEntry_TextChanged(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        ViewModel.Company.Note = ThirdNoteEntry.Text;
    }

    /// <summary>
    /// Categories is copied as raw entry text, with no parsing or trimming.
    /// </summary>
    private void CategoriesEntry_TextChanged(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        ViewModel.Company.Categories = CategoriesEntry.Text;
    }
}
