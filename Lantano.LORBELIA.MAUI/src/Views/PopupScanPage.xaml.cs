/*
 * Walks the user through a Scan taken from the shared popup dictionary, saving and advancing on
 * each save, and closes with the scan after the final step or on cancel.
 */
using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.Models;
using System;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PopupScanPage : Popup<Scan>
{
   /// <summary>
   /// Holds NextScan's last result; when true, the next save closes instead of advancing.
   /// </summary>
   bool isFinish;
   public PopupScanPage()
   {
      // Assign PopupValue
      ScanObject = (Scan)Global.PopupDictionary["ScanObject"];
      isFinish = ScanObject.NextScan();
      this.OnPropertyChanged("ScanObject");
      BindingContext = this;
      InitializeComponent();
   }
   public void DoOpened(object sender, EventArgs e)
   {
      ValueEntry.Focus();
   }
   private async void CancelScan_Clicked(object sender, EventArgs e)
   {
      ScanObject.IsCancel = true;
      await CloseAsync(ScanObject);
   }
   private async void SaveScan_Clicked(object sender, EventArgs e)
   {
      ScanObject.SaveValue();
      if (isFinish)
         await CloseAsync(ScanObject);
      else
      {
         isFinish = ScanObject.NextScan();
         // The reference is unchanged, so bindings are told by hand to reread the advanced scan.
         this.OnPropertyChanged("ScanObject");
      }
   }   

   public Scan ScanObject { get; private set; }
}
