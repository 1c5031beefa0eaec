/*
 * Drives MainForm through xUnit tests. xUnit makes a new class instance for each test, so each
 * test gets its own random temp folder. A test writes a small wallet there, opens it, then sets
 * text boxes and selections and presses buttons. It then checks the total, the goal, the progress
 * bar, the history rows and the query output. A few tests instead call counter members directly or
 * capture what is written to the console.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace MoneyCounter.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// The wallet has a total of 30, history rows 0 and 30 ending at ";", and a goal of 120.
        /// The progress is 30 / 120 = 25%.
        /// </summary>
        const string Example = "{\nmoney : 30\nhistory:\n0 : 0\n1 : 30\n;\nmission : 120\n}";
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        MainForm OpenExample(bool debug = false)
        {
            string path = Path.Combine(folder, "example.db");
            File.WriteAllText(path, Example);
            var form = new MainForm();
            // PerformClick clicks only a button that can be selected, so the window is shown.
            form.Show();
            // This must be set before OpenWallet, which reads the box to decide whether to print
            // debug output.
            form.DebugBox.Checked = debug;
            form.OpenWallet(path);
            return form;
        }

        static string[] Entries(MainForm form)
        {
            // Each history row is shown as "index : amount".
            return form.HistoryBox.Items.Cast<string>().ToArray();
        }

        static void Query(MainForm form, string query)
        {
            form.QueryBox.Text = query;
            form.RunButton.PerformClick();
        }

        [Fact]
        public void NewWalletIsWrittenAndShown()
        {
            var form = new MainForm();
            // A fresh wallet shows 0 for both the total and the goal, and a single history row "0
            // : 0".
            form.NewWallet(Path.Combine(folder, "w.db"));
            Assert.True(File.Exists(Path.Combine(folder, "w.db")));
            Assert.Equal("0", form.MoneyLabel.Text);
            Assert.Equal("0", form.CellL.Text);
            Assert.Equal(new[] { "0 : 0" }, Entries(form));
        }

        [Fact]
        public void OpenShowsTotalGoalProgressAndHistoryUpToSemicolon()
        {
            var form = OpenExample();
            Assert.Equal("30", form.MoneyLabel.Text);
            Assert.Equal("120", form.CellL.Text);
            Assert.Equal(25, form.pb.Value);
            Assert.Equal(new[] { "0 : 0", "1 : 30" }, Entries(form));
        }

        [Fact]
        public void AddChangesTotalHistoryAndProgress()
        {
            var form = OpenExample();
            form.AmountBox.Text = "50";
            form.AddButton.PerformClick();
            form.AmountBox.Text = "-20";
            form.AddButton.PerformClick();
            // The total is 30 + 50 − 20 = 60, and the progress is 60 / 120 = 50. The new rows are
            // numbered 2 and 3.
            Assert.Equal("60", form.MoneyLabel.Text);
            Assert.Equal(50, form.pb.Value);
            Assert.Equal(new[] { "0 : 0", "1 : 30", "2 : 50", "3 : -20" }, Entries(form));
        }

        [Fact]
        public void DeleteRenumbersAndKeepsTotal()
        {
            var form = OpenExample();
            form.HistoryBox.SelectedIndex = 0;
            // Row 0 held an amount of 0, so the one remaining row is renumbered "0 : 30" and the
            // total stays at 30.
            form.DeleteButton.PerformClick();
            Assert.Equal(new[] { "0 : 30" }, Entries(form));
            Assert.Equal("30", form.MoneyLabel.Text);
        }

        [Fact]
        public void EditChangesSelectedEntryAndKeepsTotal()
        {
            var form = OpenExample();
            form.HistoryBox.SelectedIndex = 1;
            form.AmountBox.Text = "12.5";
            form.EditButton.PerformClick();
            Assert.Equal(new[] { "0 : 0", "1 : 12.5" }, Entries(form));
            Assert.Equal("30", form.MoneyLabel.Text);
        }

        [Fact]
        public void SaveWritesWalletThatReopensTheSame()
        {
            var form = OpenExample();
            form.AmountBox.Text = "50";
            form.AddButton.PerformClick();
            form.SaveButton.PerformClick();
            var reopened = new MainForm();
            // form.FilePath was set by OpenWallet. The reopened total must be 30 + 50 = 80.
            reopened.OpenWallet(form.FilePath);
            Assert.Equal("80", reopened.MoneyLabel.Text);
            Assert.Equal("120", reopened.CellL.Text);
            Assert.Equal(Entries(form), Entries(reopened));
        }

        [Fact]
        public void GetQueryShowsTotalAndGoal()
        {
            var form = OpenExample();
            Query(form, "GET name(`money`,`mission`)");
            Assert.Equal(new[] { "30", "120" }, form.QueryResult.Lines);
        }

        [Fact]
        public void SetWithDecimalFuncAndUnknownQuery()
        {
            var form = OpenExample();
            // SET gives 12.5 / 50 = 25%. FUNC reSumUseHistory then totals the history, 0 + 30 =
            // 30, giving 30 / 50 = 60%. DROP is not a known query, so the result box is left
            // empty.
            Query(form, "SET name(`money`,`mission`) set(12.5,50)");
            Assert.Equal("12.5", form.MoneyLabel.Text);
            Assert.Equal("50", form.CellL.Text);
            Assert.Equal(25, form.pb.Value);
            Query(form, "FUNC reSumUseHistory");
            Assert.Equal("30", form.MoneyLabel.Text);
            Assert.Equal(60, form.pb.Value);
            Query(form, "DROP name(`money`)");
            Assert.Equal("", form.QueryResult.Text);
        }

        [Fact]
        public void ProgressAtGoalZeroAndBelowZero()
        {
            var counter = OpenExample().Counter;
            // With a goal of 0 and a total of 30 the bar is full. With a goal of 0 and a total of
            // 0 it is empty. A negative total against a goal of 120 also gives 0, not a negative
            // value.
            counter.Cell = 0;
            counter.ReSumMission();
            Assert.Equal(100, counter.pb.Value);
            counter.AllMoney = 0;
            counter.ReSumMission();
            Assert.Equal(0, counter.pb.Value);
            counter.Cell = 120;
            counter.AllMoney = -5;
            counter.ReSumMission();
            Assert.Equal(0, counter.pb.Value);
        }

        [Fact]
        public void DebugPrintsFileAndHistoryAndPairsGetNamesWithValues()
        {
            // The real console is restored in finally so that later tests write to it again.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                var form = OpenExample(true);
                string[] printed = output.ToString().Split('\n');
                Assert.Contains("mission : 120", printed);
                // "1 : 30" is printed twice, once in the file text and once in the history list.
                Assert.Equal(2, printed.Count(line => line == "1 : 30"));
                Query(form, "GET name(`history`,`money`)");
                // Only the first three lines are compared: the plain result, then the "Data Get:"
                // header, then the "money -> 30" pair.
                Assert.Equal(new[] { "30", "Data Get:", "money -> 30" }, form.QueryResult.Lines.Take(3));
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}
