/*
 * Code-behind for a page that edits a quality-check detail's captures and the numeric ranges
 * attached to them. EditRange picks the capture that matches the clicked button and rebuilds the
 * range rows from the view model's Ranges. ConfirmEdit later writes HasRanges and BadDefinition
 * back to that same capture and saves it through OnGridSaveCommand. The add, copy and delete
 * handlers change the rows in between, and each refreshes the confirm button first. The
 * Toggle…Visibility methods look up the capture by CaptureID, store one edited value, save it, and
 * mirror IsDefinitionCorrect into the bad-definition checkbox and the error grid.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;
using Syncfusion.Maui.Buttons;
using System.Windows.Input;

namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
    {
        /// <summary>
        /// Set by EditRange to the number of rows in parentGrid before they are cleared.
        /// </summary>
        int existingItems = 0;
        /// <summary>
        /// The capture whose ranges are being edited. EditRange assigns it and ConfirmEdit reads
        /// it, so ConfirmEdit depends on an earlier EditRange call.
        /// </summary>
        TMQualityCheckDetail capturesObject = null;
        TMQualityCheckDetailEditViewModel _viewModel;
        public TMQualityCheckDetailEditPage(TMQualityCheckDetailEditViewModel viewModel)
           : base(viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;

            // capturesObject is still null at this point. The starting state of the checkbox and
            // error grid therefore comes from how IsDefinitionCorrect handles a null argument. The
            // chained assignment gives both controls the same value.
            ErrorGrid.IsVisible = BadDefinitionCheck.IsChecked = !IsDefinitionCorrect(capturesObject);
            // The handlers are attached once, here. The row buttons built by GridFramecreater get
            // no handlers in this code.
            EditRangeButton.Clicked += EditRange;
            ConfirmRangeButton.Clicked += ConfirmEdit;
            AddRangeButtonClick.Clicked += AddRange;
            AddRangeButtonCopy.Clicked += CopyRange;

            DeleteRangeButtonClick.Clicked += DeleteRange;
        }

        #region Ranges

        private void ConfirmEdit(object? sender, EventArgs e)
        {
            // Set from the range rows present at confirm time, not counting the child at index 0.
            capturesObject.HasRanges = parentGrid.Count() > 1;
            // This is recomputed after HasRanges is updated, so the check sees the new range flag.
            // It runs before the save below, so the saved object carries both flags.
            capturesObject.BadDefinition = !IsDefinitionCorrect(capturesObject);

            ErrorGrid.IsVisible = BadDefinitionCheck.IsChecked = capturesObject.BadDefinition;

            // The popup closes only after the save command has been executed.
            _viewModel.OnGridSaveCommand.Execute(capturesObject);
            CloseThisPopup();
        }

        private void EditRange(object sender, EventArgs e)
        {
            // Matches the capture whose ID equals the button's CommandParameter. A match is
            // required: FirstOrDefault yields null otherwise, and capturesObject is dereferenced
            // below with no null check.
            var obj = _viewModel.Captures.Where(a => a.ID.Equals(((GradientImageButton)sender).CommandParameter)).FirstOrDefault();
            this.BindingContext = _viewModel;
            capturesObject = obj;
            // Taken before the clearing loop, so it counts the rows as they were when the edit
            // opened, including the child at index 0.
            existingItems = parentGrid.Count();
            // The loop walks backwards, so each RemoveAt leaves the lower indices unchanged. Index
            // 0 is kept. Every removed child must be a Grid, or the cast throws.
            for (int i = parentGrid.Count() - 1; i >= 1; i--)
            {
                var item = (Grid)parentGrid[i];
                item.Children.Clear();
                parentGrid.RemoveAt(i);
            }

            if (capturesObject.HasRanges == true)
            {
                // Selects the ranges whose Parent is the edited capture's ID, in the order Ranges
                // holds them.
                var x = _viewModel.Ranges.Where(a => a.Parent == capturesObject.ID);
                int count = 1;
                foreach (var item in x)
                {
                    // count becomes the row's number and its layout switch in GridFramecreater.
                    // The first three ranges get numbers 1 to 3 and show their editors; a fourth
                    // range gets 4 and is laid out differently.
                    rangesGridParent.Add(GridFramecreater(count, item.ID, item.RangeFrom.ToString(), item.RangeTo.ToString()));
                    ConfigureSaveButton();
                    count += 1;
                }
            }
            else
            {
                // A capture with no ranges starts with one empty row, numbered 1, under a fresh
                // Guid.
                rangesGridParent.Add(GridFramecreater(1, Guid.NewGuid(), "", ""));
                ConfigureSaveButton();
            }

        }

        private void AddRange(object? sender, EventArgs e)
        {
            // The confirm button is refreshed from the row count before the new row is added.
            ConfigureSaveButton();
            // Every added row is numbered 1, so it shows "Range 1" with both editors visible,
            // whatever its position.
            rangesGridParent.Add(GridFramecreater(1, Guid.NewGuid(), "", ""));
        }
        private void CopyRange(object? sender, EventArgs e)
        {
            ConfigureSaveButton();
            // Walks up three parents from the clicked button, which must be a Frame. It reads the
            // editors named txtFrom and txtTo through that Frame's name scope, and the cast throws
            // if the ancestor is not a Frame.
            string thisValueFrom = ((Frame)((((ImageButton)sender).Parent).Parent).Parent).FindByName<Editor>("txtFrom").Text;
            string thisValueTo = ((Frame)((((ImageButton)sender).Parent).Parent).Parent).FindByName<Editor>("txtTo").Text;
            // The copy gets a new Guid, so it is a separate range that only shares the text
            // values.
            rangesGridParent.Add(GridFramecreater(1, Guid.NewGuid(),thisValueFrom, thisValueTo));
        }

        private void DeleteRange(object? sender, EventArgs e)
        {
            ConfigureSaveButton();
            // The button's grandparent is removed as the row. This assumes the button sits two
            // levels below a direct child of parentGrid.
            var Parent = ((ImageButton)sender).Parent;
            var parentFrame = Parent.Parent;
            // Detaches the row from its parent before it is removed from parentGrid.
            parentFrame.Parent = null;
            parentGrid.Remove(parentFrame);
        }

        /// <summary>
        /// Hides the confirm button only when parentGrid has no children. Callers run it before
        /// adding or removing a row, so the count it sees is the one before that change.
        /// </summary>
        private void ConfigureSaveButton()
        {
            if (parentGrid.Count() < 1)
            {
                ConfirmRangeButton.IsVisible = false;
            }
            else
            {
                ConfirmRangeButton.IsVisible = true;
            }
        }
        #endregion
        /// <summary>
        /// Builds one row, nested as cell &gt; outside &gt; [title label, inside], with inside
        /// holding From label, From editor, To label, To editor and the copy/delete buttons.
        /// designWidthUnits is both the number in the "Range n" title and the layout switch. Below
        /// 4, the title, From label and both editors are visible. From 4 upward, only the To label
        /// and the buttons remain visible. For example, 2 gives "Range 2" with both editors, while
        /// 5 hides them.
        /// </summary>
        private static Grid GridFramecreater(int designWidthUnits, Guid tMQualityCheckDetailID, string? fromValue, string? toValue)
        {
            //DELETE & COPY Grid
            var insideImages = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                RowSpacing = 0,
                Children =
                {
                    new ImageButton
                    {
                        // Every Resources lookup in this method needs its key in the application
                        // resources; the indexer throws if the key is missing.
                        Source = "copypaste.png",
                        Style = (Style)Application.Current.Resources["ImageIconWithBadAllColor"],
                        Margin=new Thickness(10),
                        WidthRequest=20,
                        HeightRequest=20,
                        VerticalOptions = LayoutOptions.Center
                    },
                    new ImageButton
                    {
                        Source = "trash.png",
                        Style = (Style)Application.Current.Resources["ImageIconWithBadAllColor"],
                        Margin=new Thickness(10),
                        WidthRequest=20,
                        HeightRequest=20,
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            };
            // The copy button is placed in row 0 and the delete button in row 1, which stacks them
            // vertically.
            insideImages.SetRow(insideImages.Children[0], 0);
            insideImages.SetRow(insideImages.Children[1], 1);
            //FROM'TO'DELETE & COPY Grid
            var inside = new Grid
            {
                ColumnSpacing = 10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto},
                    new ColumnDefinition { Width = GridLength.Auto}
                },
                Children =
                {
                    new Label
                    {
                        Text = "From ",
                        IsVisible = designWidthUnits < 4 ? true : false,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.End,
                        Style = (Style)Application.Current.Resources["SubTitleLabel"],
                    },
                     new Editor
                    {
                         Text=fromValue,
                         Placeholder = "Enter From",
                         Keyboard = Keyboard.Numeric,
                         Style = (Style)Application.Current.Resources["CellTextEditor"],
                         VerticalOptions = LayoutOptions.Center,
                         WidthRequest = 150,
                         HorizontalOptions = LayoutOptions.End,
                         HorizontalTextAlignment = TextAlignment.Center,
                         TextColor = (Color)Application.Current.Resources["Black"],
                         TextTransform = TextTransform.None,
                         HeightRequest = 40,
                         Margin = new Thickness(10, 10, 10, 0),
                         IsVisible = designWidthUnits < 4 ? true : false,
                         ClassId = tMQualityCheckDetailID.ToString(),
                         BackgroundColor = (Color)Application.Current.Resources["White"]
                     },
                    new Label
                    {
                        Text = "To ",
                        IsVisible = designWidthUnits < 4 ? false : true,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.End,
                        Style = (Style)Application.Current.Resources["SubTitleLabel"],
                    },
                    new Editor
                    {
                        Text=toValue,
                        Placeholder = "Enter To",
                        Keyboard = Keyboard.Numeric,
                        Style = (Style)Application.Current.Resources["CellTextEditor"],
                        VerticalOptions = LayoutOptions.Center,
                        WidthRequest = 150,
                        HorizontalOptions = LayoutOptions.End,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = (Color)Application.Current.Resources["Black"],
                        TextTransform = TextTransform.None,
                        HeightRequest = 40,
                        Margin = new Thickness(10, 10, 10, 0),
                        IsVisible = designWidthUnits < 4 ? true : false,
                        ClassId = tMQualityCheckDetailID.ToString(),
                        BackgroundColor = (Color)Application.Current.Resources["White"]
                    },
                    insideImages
                }
            };
            // Row 0 holds the From label (column 0), the From editor (column 1) and the button
            // grid (column 2). Row 1 holds the To label and the To editor in columns 0 and 1.
            inside.SetRow(inside.Children[0], 0);
            inside.SetRow(inside.Children[1], 0);
            inside.SetRow(inside.Children[2], 1);
            inside.SetRow(inside.Children[3], 1);
            inside.SetRow(inside.Children[4], 0);
            inside.SetColumn(inside.Children[0], 0);
            inside.SetColumn(inside.Children[1], 1);
            inside.SetColumn(inside.Children[2], 0);
            inside.SetColumn(inside.Children[3], 1);
            inside.SetColumn(inside.Children[4], 2);

            //A grid for the whole cell item.
            var outside = new Grid
            {
                ColumnSpacing = 10,
                VerticalOptions = LayoutOptions.Center,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
                ,
                Children =
                {
                    new Label
                {
                    IsVisible = designWidthUnits < 4 ? true : false,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)Application.Current.Resources["PageTitleLabel"],
                    Text = "Range " + designWidthUnits.ToString(),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 24,
                    Padding= designWidthUnits<4?new Thickness(10,10,10,0):new Thickness(10,10,10,30),
                },
                    inside
                }
            };
            outside.SetColumn(outside.Children[0], 0);
            // The title spans three columns for rows below 4 and two columns otherwise. The inside
            // grid starts at column 2.
            outside.SetColumnSpan(outside.Children[0], designWidthUnits < 4 ? 3 : 2);
            outside.SetColumn(outside.Children[1], 2);


            var cell = new Grid
            {
                ColumnSpacing = 10,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 500,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                }
                ,
                Children =
            {
                outside
            }
            };
            cell.SetRow(cell.Children[0], 0);
            return cell;
        }



        #region Grid Edit
        /// <summary>
        /// Fills an empty editor with "Yes" when it loads. Text that is already there is left
        /// alone.
        /// </summary>
        private void FocusEditorLoaded(object sender, EventArgs e)
        {
            var editor = (Editor)sender;
            if (editor == null) return;
            if (string.IsNullOrEmpty(editor.Text))
                editor.Text = "Yes";
        }
        #region Minvalue
        private void OnSwitchToggled(object sender, ToggledEventArgs e)
        {
            ToggleMinValueGridVisibility(e);
        }

        private void OnSwitchChanged(object sender, EventArgs e)
        {
            ToggleMinValueGridVisibility(e);
        }

        private void FocusEditorUnfocused(object sender, FocusEventArgs e)
        {
            ToggleMinValueGridVisibility(e);
        }
        /// <summary>
        /// Returns early if the min-value editor does not exist. Otherwise it copies the editor's
        /// text into the capture's Value and saves it before validating. The capture with ID
        /// CaptureID must exist, or value is null and the assignment throws.
        /// </summary>
        private void ToggleMinValueGridVisibility(EventArgs e)
        {
            if (MinValueEditor == null) return;
            var value = _viewModel.Captures.Where(a => a.ID == CaptureID).FirstOrDefault();
            value.Value = MinValueEditor.Text;
            _viewModel.OnGridSaveCommand.Execute(value);
            // The assignment inside the condition sets the checkbox and tests the same result, so
            // the checkbox and the error grid always agree.
            if (BadDefinitionCheck.IsChecked = !IsDefinitionCorrect(value))
            {
                ErrorGrid.IsVisible = true;
            }
            else
            {
                ErrorGrid.IsVisible = false;
            }
        }

        #region Stringvalue
        private void OnStringSwitchToggled(object sender, ToggledEventArgs e)
        {
            ToggleStringValueGridVisibility(e);
        }

        private void OnStringSwitchChanged(object sender, EventArgs e)
        {
            ToggleStringValueGridVisibility(e);
        }

        /// <summary>
        /// The null check on StringValueEditor happens only on this path. The toggle and switch
        /// handlers reach ToggleStringValueGridVisibility without it.
        /// </summary>
        private void OnStringFocusEditorUnfocused(object sender, FocusEventArgs e)
        {
            if (StringValueEditor == null) return;
            ToggleStringValueGridVisibility(e);
        }

        private void ToggleStringValueGridVisibility(EventArgs e)
        {
            var value = _viewModel.Captures.Where(a => a.ID == CaptureID).FirstOrDefault();
            value.StringValue = StringValueEditor.Text;
            _viewModel.OnGridSaveCommand.Execute(value);
            if (BadDefinitionCheck.IsChecked = !IsDefinitionCorrect(value))
            {
                ErrorGrid.IsVisible = true;
            }
            else
            {
                ErrorGrid.IsVisible = false;
            }
        }
        #endregion
        #region FromValue
        private void OnFromToggled(object sender, ToggledEventArgs e)
        {
            ToggleFromGridVisibility(e);
        }

        private void OnFromChanged(object sender, EventArgs e)
        {
            // Compares the event args' string form, not the editor text, with "Yes".
            if (e.ToString() != "Yes")
            {
                ToggleFromGridVisibility(e);
            }
        }

        /// <summary>
        /// Empty handlers. Losing focus on the From or To editor changes nothing.
        /// </summary>
        private void FocusFromUnfocused(object sender, FocusEventArgs e)
        {

        }
        private void FocusFromUnfocusedDemo(object sender, EventArgs e)
        {

        }
        private void ToggleFromGridVisibility(EventArgs e)
        {
            var value = _viewModel.Captures.Where(a => a.ID == CaptureID).FirstOrDefault();
            // The text is parsed with the current culture. Empty or non-numeric text clears
            // RangeFrom to null instead of keeping the old value: "12" stores 12, while "" or
            // "abc" stores null.
            value.RangeFrom = double.TryParse(FromEditor.Text, out var rangeFrom) ? rangeFrom : null;
            _viewModel.OnGridSaveCommand.Execute(value);
            if (BadDefinitionCheck.IsChecked = !IsDefinitionCorrect(value))
            {
                ErrorGrid.IsVisible = true;
            }
            else
            {
                ErrorGrid.IsVisible = false;
            }
        }
        #endregion
        #region ToValue
        private void OnToToggled(object sender, ToggledEventArgs e)
        {
            ToggleToGridVisibility(e);
        }

        private void OnToChanged(object sender, EventArgs e)
        {
            if (e.ToString() != "Yes")
            {
                ToggleToGridVisibility(e);
            }
        }
        private void FocusToUnfocused(object sender, EventArgs e)
        {

        }
        private void FocusToUnfocusedDemo(object sender, FocusEventArgs e)
        {

        }
        private void ToggleToGridVisibility(EventArgs e)
        {
            var value = _viewModel.Captures.Where(a => a.ID == CaptureID).FirstOrDefault();
            // Same rule as RangeFrom: text that does not parse as a double stores null in RangeTo.
            value.RangeTo = double.TryParse(ToEditor.Text, out var rangeTo) ? rangeTo : null;
            _viewModel.OnGridSaveCommand.Execute(value);
            if (BadDefinitionCheck.IsChecked = !IsDefinitionCorrect(value))
            {
                ErrorGrid.IsVisible = true;
            }
            else
            {
                ErrorGrid.IsVisible = false;
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
