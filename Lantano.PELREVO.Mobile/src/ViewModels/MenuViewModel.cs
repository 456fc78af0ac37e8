/*
 * Loads the main menu after a series of server checks, then toggles the expanded state of each
 * menu group. LoadData checks accessibility and the user lock, logs the app version while ignoring
 * any failure, registers a notification token only when it is not yet stored, and then builds
 * MainMenu from the user's rights. The toggle methods dereference Menu, so they need LoadData to
 * have finished first.
 */
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using System.Threading.Tasks;

namespace Lantano.PELREVO.Mobile.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        protected override async Task LoadData(bool initializing)
        {
            await RestApi.CheckAccessibility();
            await Global.CheckIfUserIsLocked();
           
            try
            {
                // Any exception from version logging is discarded, so it never stops the menu from
                // loading.
                RestApi.LogApplicationVersion();
            }
            catch
            {
            }
            if (!await RestApi.NotificationTokenExistsInDB())
                await RestApi.NotificationAddToken();
            var rights = await RestApi.UserRightsGetList();
            Menu = new(rights);
            // Menu is a plain auto-property with no change notification, so the change has to be
            // raised by hand after it is replaced.
            OnPropertyChanged(nameof(Menu));
        }
        public void ExpandColapseForemanMenu()
        {
            Menu.IsForemanMenuExpanded = !Menu.IsForemanMenuExpanded;
      
        }
        public void ExpandColapsViscoseMenu()
        {
            Menu.IsViscoseMenuExpanded = !Menu.IsViscoseMenuExpanded;
        }
        public void ExpandColapseMachinesMenu()
        {
            Menu.IsMachinesMenuExpanded = !Menu.IsMachinesMenuExpanded;
        }
        public void ExpandColapseBlueBoxMenu()
        {
            Menu.IsBlueBoxMenuExpanded = !Menu.IsBlueBoxMenuExpanded;
        }
        public void ExpandColapseOtherMaterialMenu()
        {
            Menu.IsOtherMaterialMenuExpanded = !Menu.IsOtherMaterialMenuExpanded;
        }
        public async Task ForcedLogout()
        {
            // The forced logout is sent only when the user confirms the question.
            if (await Utils.DisplayQuestion(AppRes.ForcedLogoutQuestion))
                await RestApi.ForceUsersLogout();
        }
        public MainMenu Menu { get; set; }
        public double LineWidth { get; private set; }
    }
}
