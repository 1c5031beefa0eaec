/*
 * Builds a fixed-layout window around one MoneyCounter and hands it the total label, goal label,
 * progress bar and history list, so the counter's calls change those controls directly. New and
 * Open pick a wallet file through a dialog. Opening loads the file into the counter, refreshes the
 * label and history, and only then records the path that Save writes to. Add and Delete change the
 * counter and then rebuild the history list with the Debug check box state. Edit passes the raw
 * amount text and the selected row, and Run shows the lines a query returns.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MoneyCounter
{
    public class MainForm : Form
    {
        public Label MoneyLabel = new Label();
        public Label CellL = new Label();
        public ProgressBar pb = new ProgressBar();
        public ListBox HistoryBox = new ListBox();
        public TextBox AmountBox = new TextBox();
        public TextBox QueryBox = new TextBox();
        public TextBox QueryResult = new TextBox();
        public CheckBox DebugBox = new CheckBox();
        public Button NewButton, OpenButton, SaveButton, AddButton, EditButton, DeleteButton, RunButton;
        public MoneyCounter Counter;
        // The wallet that was opened or created; Save writes to it.
        public string FilePath;

        public MainForm()
        {
            Text = "Money Counter";
            SetClientSizeCore(420, 420);
            // The counter gets MoneyLabel here and the other three controls just after. The tests
            // read these same controls after counter calls, so all four must be set before a
            // wallet is opened or a button is pressed.
            Counter = new MoneyCounter(MoneyLabel);
            Counter.CellL = CellL;
            Counter.pb = pb;
            Counter.HistoryBox = HistoryBox;

            NewButton = AddButtonAt("New", 10, 10, NewClick);
            OpenButton = AddButtonAt("Open", 95, 10, OpenClick);
            // FilePath is read when the button is clicked, so Save targets whichever wallet was
            // opened or created last.
            SaveButton = AddButtonAt("Save", 180, 10, (s, e) => Counter.SaveDB(FilePath));
            DebugBox.Text = "Debug";
            Place(DebugBox, 265, 10, 100);
            Place(new Label { Text = "Total:" }, 10, 45, 50);
            Place(MoneyLabel, 60, 45, 120);
            Place(new Label { Text = "Goal:" }, 190, 45, 50);
            Place(CellL, 240, 45, 120);
            Place(pb, 10, 75, 400);
            Place(HistoryBox, 10, 105, 200, 150);
            Place(AmountBox, 220, 105, 190);
            AddButton = AddButtonAt("Add", 220, 135, (s, e) =>
            {
                // The text is parsed with the current culture, and negative amounts are accepted;
                // the tests add "-20" to take money away.
                Counter.AddMoney(float.Parse(AmountBox.Text));
                Counter.reloadHistory(DebugBox.Checked);
            });
            // A SelectedIndex of -1 is passed when no row is selected. The tests expect only that
            // row to change while the total stays the same.
            EditButton = AddButtonAt("Edit", 220, 165, (s, e) => Counter.ReloadHistorySum(AmountBox.Text, HistoryBox.SelectedIndex));
            DeleteButton = AddButtonAt("Delete", 220, 195, (s, e) =>
            {
                // As with Edit, the index is -1 when nothing is selected.
                Counter.DeleteFromHistory(HistoryBox.SelectedIndex);
                Counter.reloadHistory(DebugBox.Checked);
            });
            Place(QueryBox, 10, 265, 315);
            // The returned lines hold "\n" inside them, so they are split again for the box.
            RunButton = AddButtonAt("Run", 335, 263, (s, e) =>
                QueryResult.Lines = string.Join("\n", Counter.QueryDB(QueryBox.Text, DebugBox.Checked)).Split('\n'));
            QueryResult.Multiline = true;
            QueryResult.ReadOnly = true;
            QueryResult.ScrollBars = ScrollBars.Vertical;
            Place(QueryResult, 10, 295, 400, 115);
        }

        /// <summary>
        /// Every control goes through here, so each one gets its bounds and is added to the form
        /// exactly once. The default height of 23 suits single-line controls.
        /// </summary>
        void Place(Control control, int x, int y, int width, int height = 23)
        {
            control.SetBounds(x, y, width, height);
            Controls.Add(control);
        }

        Button AddButtonAt(string text, int x, int y, EventHandler click)
        {
            var button = new Button { Text = text };
            button.Click += click;
            Place(button, x, y, 75);
            return button;
        }

        void NewClick(object sender, EventArgs e)
        {
            // DefaultExt adds ".db" when the user types a name without an extension.
            var dialog = new SaveFileDialog { Filter = "Wallet (*.db)|*.db", DefaultExt = "db" };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                NewWallet(dialog.FileName);
            }
        }

        void OpenClick(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Wallet (*.db)|*.db" };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                OpenWallet(dialog.FileName);
            }
        }

        public void NewWallet(string path)
        {
            // The path is split because CreateFile takes a folder and a bare name. The file
            // reopened is always folder/name + ".db", so "C:\w\a.txt" becomes "C:\w\a.db".
            string folder = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            Counter.CreateFile(folder, name);
            OpenWallet(Path.Combine(folder, name + ".db"));
        }

        public void OpenWallet(string path)
        {
            // FilePath is assigned last, so if any step throws, Save still targets the previously
            // opened wallet.
            Counter.ReadInfoFromFile(path);
            // The box is read at open time; the debug test checks it before calling OpenWallet.
            if (DebugBox.Checked)
            {
                Counter._Debug_Log_PrintInfo();
            }
            Counter.GetMoneyFromFile();
            Counter.GetMissionInFile();
            Counter.ReloadLabelMoney();
            Counter.reloadHistory(DebugBox.Checked);
            FilePath = path;
        }
    }
}
