/*
 * Code-behind for a page whose pickers form a chain: operator, mixhead, material, then the off and
 * on tanks plus a slurry checkbox. Changing or clearing an upper picker resets the ones below it.
 * A material change also asks the view model to reload. Saving is passed to the view model as
 * well.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TMMixheadExchangePage
        : BasePage<TMMixheadExchangeViewModel>
    {
        //- constructor, finalizer ----------------------------------------------
        public TMMixheadExchangePage(TMMixheadExchangeViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            return;
        }


        //- event handler -------------------------------------------------------
        //-- UI operation
        private void OperatorClearBtn_Clicked(
            object sender, EventArgs e)
        {
            OperatorCbo.SelectedIndex = -1;
            return;
        }

        /// <summary>
        /// A new mixhead makes the material, tank and slurry choices out of date, so they are
        /// reset. Resetting MaterialCbo can itself raise MaterialCbo_SelectedIndexChanged, which
        /// also calls LoadMaterial.
        /// </summary>
        private void MixheadCbo_SelectedIndexChanged(
            object sender, EventArgs e)
        {
            MaterialCbo.SelectedIndex = -1;
            TankOffCbo.SelectedIndex = -1;
            TankOnCbo.SelectedIndex = -1;
            SlurryChk.IsChecked = false;
        }

        private void MixheadClearBtn_Clicked(
            object sender, EventArgs e)
        {
            MixheadCbo.SelectedIndex = -1;
            return;
        }

        /// <summary>
        /// The tanks and slurry flag are cleared before the await, so old tank choices are not left
        /// showing while LoadMaterial runs. This also runs when the material is cleared to -1.
        /// </summary>
        private async void MaterialCbo_SelectedIndexChanged(
            object sender, EventArgs e)
        {
            TankOffCbo.SelectedIndex = -1;
            TankOnCbo.SelectedIndex = -1;
            SlurryChk.IsChecked = false;

            await BindingContext.LoadMaterial();
        }

        private void MaterialClearBtn_Clicked(
            object sender, EventArgs e)
        {
            MaterialCbo.SelectedIndex = -1;
            return;
        }

        private void TankOffClearBtn_Clicked(
            object sender, EventArgs e)
        {
            TankOffCbo.SelectedIndex = -1;
            return;
        }

        private void TankOnClearBtn_Clicked(
            object sender, EventArgs e)
        {
            TankOnCbo.SelectedIndex = -1;
            return;
        }

        /// <summary>
        /// Besides resetting every control directly, clearing the mixhead and material pickers can
        /// raise their change handlers. That starts the cascade and a LoadMaterial call.
        /// </summary>
        private void ClearButton_Clicked(
            object sender, EventArgs e)
        {
            OperatorCbo.SelectedIndex = -1;
            MixheadCbo.SelectedIndex = -1;
            MaterialCbo.SelectedIndex = -1;
            TankOffCbo.SelectedIndex = -1;
            TankOnCbo.SelectedIndex = -1;
            SlurryChk.IsChecked = false;
            return;
        }



        private async void SaveButton_Clicked(
            object sender, EventArgs e)
        {
            // Save is disabled while the view model reports IsSavePending.
            await BindingContext.SaveButtonClicked();
        }

    }
}
