using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using TorteRex.ScoringEngine.ViewModel;

using Microsoft.Reporting.WinForms;

namespace TorteRex.ScoringEngine.View
{
    /// <summary> This is a Report View. It defines the created Index Race Report Results. </summary> <remarks> Creates a new instance of Report View </remarks>
    public partial class ReportView : Page, IScoringEngineView, IScoringEnginePersistentView
    {
        /// <summary> This is the selected Report View </summary>
        private readonly ReportViewModel _reportViewModel;

        /// <summary> This is the custom Go Back Button for the Report Viewer </summary>
        private ToolStripButton _closeBackButton;

        /// <summary> This is the custom exports to Word button for the Report Viewer </summary>
        private ToolStripButton _exportToWordButton;

        /// <summary> This is the custom exports to Excel button for the Report Viewer </summary>
        private ToolStripButton _exportToExcelButton;

        /// <summary> This is the custom exports to PDF button for the Report Viewer </summary>
        private ToolStripButton _exportToPDFButton;

        /// <summary> This is the custom exports to PNG button for the Report Viewer </summary>
        private ToolStripButton _exportToPNGButton;

        /// <summary> Creates a new instance of Report View </summary>  
        public ReportView()
        {
            // The report viewer control must exist before it is passed to the view model.
            InitializeComponent();

            // Creates Report View Model and Sets Report View's Data COntext to this View Model
            _reportViewModel = new ReportViewModel(_reportViewer);
            DataContext = _reportViewModel;

            // The extra toolbar buttons are added only on Windows 6.1 or later, and Close relies
            // on the same check.
            if (OperatingSystem.IsWindowsVersionAtLeast(6, 1, 0, 0))
                AddExtraReportButtons();
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            _reportViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _reportViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _reportViewModel.NavigateAway();
        }

        public void Close()
        {
            // The same version check as in the constructor, so handlers are only removed from
            // buttons that were created.
            if (OperatingSystem.IsWindowsVersionAtLeast(6, 1, 0, 0))
            {
                _exportToWordButton.Click -= _exportToWordButton_Click;
                _exportToExcelButton.Click -= _exportToExcelButton_Click;
                _exportToPDFButton.Click -= _exportToPDFButton_Click;
                _exportToPNGButton.Click -= _exportToPNGButton_Click;
            }

            _reportViewModel.Close();
        }

        /// <summary>
        /// Hides the built-in export button and puts custom Close and export buttons on the
        /// viewer's own toolbar.
        /// </summary>
        private void AddExtraReportButtons()
        {
            try
            {
                _reportViewer.ShowExportButton = false;

                // Get the Report Viewer's Tool Strip Control
                System.Windows.Forms.Control[] controls = _reportViewer.Controls.Find("toolStrip1", true);
                ToolStrip toolStrip = (ToolStrip)controls[0];

                if (toolStrip is not null)
                {
                    // Add Separator after Button Group 1
                    toolStrip.Items.Insert(1, new ToolStripSeparator());

                    // Add Separator before Button Group 2
                    toolStrip.Items.Insert(15, new ToolStripSeparator());

                    // The order matters: the Close button insert at 0 shifts the items, so the
                    // export buttons land at indices 16 to 19 after it.
                    AddGoBackButton(toolStrip);
                    AddExportToWordButton(toolStrip);
                    AddExportToExcelButton(toolStrip);
                    AddExportToPDFButton(toolStrip);
                    AddExportToPNGButton(toolStrip);
                }
            }
            catch (Exception ex)
            {
                // A failure here is shown to the user and the report still opens without the
                // custom buttons.
                ScoringEngineGlobal.ShowErrorMessage("Add Extra Report Buttons Error", ex.ToString());
            }
        }

        /// <summary>
        /// Adds a Close button at the start of the toolbar that clears the report and goes back.
        /// </summary>
        private void AddGoBackButton(ToolStrip toolStrip)
        {
            // Get the assembly of the current module
            Assembly currentAssembly = Assembly.Load("ScoringEngine");

            // Access the embedded image resource
            string resourceName = $"TorteRex.ScoringEngine.View.Images.ReportButtons.Close.png";
            // The resource name must match the embedded file's namespace path exactly, or the
            // stream is null and the image load fails.
            Stream imageStream = currentAssembly.GetManifestResourceStream(resourceName);
            System.Drawing.Image backButtonImage = System.Drawing.Image.FromStream(imageStream);

            _closeBackButton = new ToolStripButton("Close", backButtonImage);
            _closeBackButton.Click += _closeButton_Click;

            toolStrip.Items.Insert(0, _closeBackButton);
        }

        private void AddExportToWordButton(ToolStrip toolStrip)
        {
            // Get the assembly of the current module
            Assembly currentAssembly = Assembly.Load("ScoringEngine");

            // Access the embedded image resource
            string resourceName = $"TorteRex.ScoringEngine.View.Images.ReportButtons.ExportToWord.png";
            Stream imageStream = currentAssembly.GetManifestResourceStream(resourceName);
            System.Drawing.Image exportToWordButtonImage = System.Drawing.Image.FromStream(imageStream);

            _exportToWordButton = new ToolStripButton(exportToWordButtonImage)
            {
                ToolTipText = "Export to Word"
            };

            // Index 16 places this button right after the separator inserted at 15 once the Close
            // button has shifted the items.
            toolStrip.Items.Insert(16, _exportToWordButton);
            _exportToWordButton.Click += _exportToWordButton_Click;
        }

        private void AddExportToExcelButton(ToolStrip toolStrip)
        {
            // Get the assembly of the current module
            Assembly currentAssembly = Assembly.Load("ScoringEngine");

            // Access the embedded image resource
            string resourceName = $"TorteRex.ScoringEngine.View.Images.ReportButtons.ExportToExcel.png";
            Stream imageStream = currentAssembly.GetManifestResourceStream(resourceName);
            System.Drawing.Image exportToExcelButtonImage = System.Drawing.Image.FromStream(imageStream);

            _exportToExcelButton = new ToolStripButton(exportToExcelButtonImage)
            {
                ToolTipText = "Export to Excel"
            };

            // Must be inserted after the Word button so the export buttons keep their order.
            toolStrip.Items.Insert(17, _exportToExcelButton);
            _exportToExcelButton.Click += _exportToExcelButton_Click;
        }

        private void AddExportToPDFButton(ToolStrip toolStrip)
        {
            // Get the assembly of the current module
            Assembly currentAssembly = Assembly.Load("ScoringEngine");

            // Access the embedded image resource
            string resourceName = $"TorteRex.ScoringEngine.View.Images.ReportButtons.ExportToPDF.png";
            Stream imageStream = currentAssembly.GetManifestResourceStream(resourceName);
            System.Drawing.Image exportToPDFButtonImage = System.Drawing.Image.FromStream(imageStream);

            _exportToPDFButton = new ToolStripButton(exportToPDFButtonImage)
            {
                ToolTipText = "Export to PDF"
            };

            // Follows the Excel button at the next index.
            toolStrip.Items.Insert(18, _exportToPDFButton);
            _exportToPDFButton.Click += _exportToPDFButton_Click;
        }

        private void AddExportToPNGButton(ToolStrip toolStrip)
        {
            // Get the assembly of the current module
            Assembly currentAssembly = Assembly.Load("ScoringEngine");

            // Access the embedded image resource
            string resourceName = $"TorteRex.ScoringEngine.View.Images.ReportButtons.ExportToPNG.png";
            Stream imageStream = currentAssembly.GetManifestResourceStream(resourceName);
            System.Drawing.Image exportToPNGButtonImage = System.Drawing.Image.FromStream(imageStream);

            _exportToPNGButton = new ToolStripButton(exportToPNGButtonImage)
            {
                ToolTipText = "Export to PNG"
            };

            // Follows the PDF button at the next index.
            toolStrip.Items.Insert(19, _exportToPNGButton);
            _exportToPNGButton.Click += _exportToPNGButton_Click;
        }

        /// <summary>
        /// Clears the rendered report before going back.
        /// </summary>
        private void _closeButton_Click(object sender, EventArgs e)
        {
            _reportViewer.Clear();

            _reportViewModel.GoBack();
        }

        private void _exportToWordButton_Click(object sender, EventArgs e)
        {
            _reportViewModel.ExportToWord();
        }

        private void _exportToExcelButton_Click(object sender, EventArgs e)
        {
            _reportViewModel.ExportToExcel();
        }

        private void _exportToPDFButton_Click(object sender, EventArgs e)
        {
            _reportViewModel.ExportToPDF();
        }

        private void _exportToPNGButton_Click(object sender, EventArgs e)
        {
            _reportViewModel.ExportToPNG();
        }
    }
}
