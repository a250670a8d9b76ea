using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


using System.Windows.Input;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using net.zaltatec.revit.autonumber.about;

namespace net.zaltatec.revit.autonumber
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    public MainWindow() {
      InitializeComponent();
    }

    private void button2_Click(object sender, RoutedEventArgs e) {
      this.Close();
    }

    /// <summary>
    /// Settings are copied into AutoNumber before the duplicate check, because the check builds its
    /// marks from them. A Start or Interval that is not a whole number stops here, and the window
    /// stays open.
    /// </summary>
    private void button1_Click(object sender, RoutedEventArgs e) {
      Model model = DataContext as Model;
      if (!model.InitialiseSettings()) {
        TaskDialog.Show("Revit", "Start and Interval must be whole numbers.");
        return;
      }

      int updated = 0;

      // Numbering runs only when none of the marks it would write already exists. Otherwise the
      // first clashing element is brought into view and nothing is changed.
      if (model.HasNoDuplicateMark()) {
        updated = model.AutoNumber();

        this.Close();

        TaskDialog.Show("Revit", updated + " elements updated.");
      } else {
        TaskDialog.Show("Revit", "Duplicate mark detected!\n" + updated + " elements updated.");
      }
    }

    /// <summary>
    /// Rejects any typed text that has a non-digit character, so Start and Interval keep to digits.
    /// </summary>
    private void textBoxNumericValidation_PreviewTextInput(object sender, TextCompositionEventArgs e) {
      e.Handled = !e.Text.ToCharArray().All(c => Char.IsNumber(c));

      base.OnPreviewTextInput(e);
    }

    private void buttonAbout_Click(object sender, RoutedEventArgs e) {
      AboutBox box = new AboutBox(this);
      box.ShowDialog();
    }
  }
}
