/*
 * Sets the widths of the approve and reject buttons from the screen width and builds a
 * three-column template for price rows in code. The width is chosen each time the binding context
 * changes and goes through btnWidth, which writes both buttons at once. The row template binds
 * Code, Name, Price and Currency, and takes its label style from FindStyle.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views
{
    [XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class PAPriceApproveDetailPage : BasePage<PAPriceApproveDetailViewModel>
    {
        public PAPriceApproveDetailPage()
        {
            InitializeComponent();
            // One tap is enough to trigger this recognizer on the view-price label.
            var tapViewPrice = new TapGestureRecognizer();
            tapViewPrice.NumberOfTapsRequired = 1;
            lblViewPrice.GestureRecognizers.Add(tapViewPrice);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The bands are half-open, so a width of 1280 or 1300 gets 170, and any width under
            // 1080 gets the 120 default.
            if (this.ScreenSize.Width >= 1080 && this.ScreenSize.Width < 1280)
            {
                this.btnWidth = 150;
            }
            else if (this.ScreenSize.Width >= 1280 && this.ScreenSize.Width < 1440)
            {
                this.btnWidth = 170;
            }
            else if (this.ScreenSize.Width >= 1440)
            {
                this.btnWidth = 180;
            }
            else
            {
                this.btnWidth = 120;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Setting this updates both buttons, but reading it returns only the approve button's
        /// WidthRequest.
        /// </summary>
        private double btnWidth
        {
            set
            {
                this.btnApprorve.WidthRequest = value; 
                this.btnReject.WidthRequest = value;
            }
            get
            {
                return this.btnApprorve.WidthRequest;
            }
        }

        private DataTemplate CreatePriceRowTemplate()
        {
            return new DataTemplate(() =>
            {
                // The Auto columns fit the code and price to their content, and the star column
                // gives the name the width that is left, where tail truncation cuts long text.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)
                    },
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Star)
                    }
                };

                var lblCode = new Label
                {
                    Padding = new Thickness(0),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = FindStyle("LorbeliaBlueTextLabelStyle")
                };
                lblCode.SetBinding(Label.TextProperty, new Binding(nameof(TranRowPrice.Code)));
                grid.Add(lblCode, 0, 0);

                var lblName = new Label
                {
                    Padding = new Thickness(0),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = FindStyle("LorbeliaBlueTextLabelStyle")
                };
                lblName.SetBinding(Label.TextProperty, new Binding(nameof(TranRowPrice.Name)));
                grid.Add(lblName, 1, 0);

                var lblPrice = new Label
                {
                    Padding = new Thickness(0),
                    Style = FindStyle("LorbeliaBlueTextLabelStyle")
                };
                var spanPrice = new Span();
                // The format groups thousands and keeps two to four decimals, so 1234.5 shows as
                // 1,234.50 and 1234.56789 as 1,234.5679 in a culture with comma grouping.
                spanPrice.SetBinding(Span.TextProperty, new Binding(nameof(TranRowPrice.Price), stringFormat: "{0:#,0.00##}"));
                var spanCurrency = new Span();
                // The leading space in the format separates the currency from the price span.
                spanCurrency.SetBinding(Span.TextProperty, new Binding(nameof(TranRowPrice.Currency), stringFormat: " {0}"));
                var formattedPrice = new FormattedString();
                formattedPrice.Spans.Add(spanPrice);
                formattedPrice.Spans.Add(spanCurrency);
                lblPrice.FormattedText = formattedPrice;
                grid.Add(lblPrice, 2, 0);

                return grid;
            });
        }

        private Style FindStyle(string key)
        {
            // Page resources take priority over application resources for the same key. A missing
            // key, or a value that is not a Style, gives null.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as Style;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            return null;
        }

    }
}
