/*
 * Keeps a money total, a goal amount and a list of past amounts for a WinForms screen, reading and
 * writing them as a small brace-wrapped text file. ReadInfoFromFile loads the raw lines into Info
 * and parses the history block; GetMoneyFromFile and GetMissionInFile then parse the same Info, so
 * they only see data after a read. HistoryOnlyNumber holds the amounts and History is their "index
 * : value" text, rebuilt by HistoryX after each change, which reloadHistory copies into the list
 * box. The label, progress bar and list box fields must be assigned before calling methods that
 * write to them, or those calls throw NullReferenceException. QueryDB adds a small GET/SET/FUNC
 * text command layer over the money and mission values.
 */
using System.Collections.Generic;
using System;

namespace MoneyCounter
{
    public class MoneyCounter
    {
        /// <summary>
        /// Raw lines of the last file read; the parsing methods scan this list, not the file.
        /// </summary>
        public List<string> Info = new List<string>();
        public float AllMoney = 0f;
        /// <summary>
        /// Goal amount from the "mission" line; it is the divisor when ReSumMission works out the
        /// progress percentage.
        /// </summary>
        public float Cell = 0f;
        public System.Windows.Forms.Label MoneyLabel;
        public System.Windows.Forms.Label CellL;
        public System.Windows.Forms.ListBox HistoryBox;
        public System.Windows.Forms.ProgressBar pb;
        public List<string> History = new List<string>();
        /// <summary>
        /// The history amounts themselves; History is only derived from this list, so edits must go
        /// here and then through HistoryX.
        /// </summary>
        public List<float> HistoryOnlyNumber = new List<float>();
        /// <summary>
        /// Only the money label is set here; CellL, HistoryBox and pb stay null until assigned from
        /// outside.
        /// </summary>
        public MoneyCounter(System.Windows.Forms.Label Money = null)
        {
            MoneyLabel = Money;



        }
        public void ReadInfoFromFile(string path)
        {
            // Clearing first keeps a second read from appending to the previous history; AllMoney
            // and Cell are not reset and keep old values until parsed again.
            Info.Clear();
            History.Clear();
            HistoryOnlyNumber.Clear();
            var info = System.IO.File.ReadAllLines(path);
            for (int i = 0; i < info.Length; i++)
            {
                Info.Add(info[i]);
            }
            ResearchWhatInHistroy();
        }
        public void GetMissionInFile()
        {
            for (int i = 0; i < Info.Count; i++)
            {
                string line = Info[i];
                if (line.Contains("mission : "))
                {
                    string msg = "";
                    int kol = 0;
                    // Copies characters up to and including the second space, so "mission : 250"
                    // gives msg "mission : " and leaves "250" to parse; a line with fewer than two
                    // spaces becomes empty and float.Parse throws.
                    for (int e = 0; e < line.Length; e++)
                    {

                        if (line[e] == ' ')
                        {
                            kol++;
                        }
                        msg += line[e].ToString();
                        if (kol == 2)
                        {
                            break;
                        }
                    }
                    line = line.Replace(msg, "");

                    Cell = float.Parse(line);
                    break;
                }
            }
            ReSumMission();
            CellL.Text = Cell.ToString();
        }
        public float GetMoneyFromFile()
        {
            for (int i = 0; i < Info.Count; i++)
            {
                string line = Info[i];
                line = line.Replace("\n", "");
                // Takes the first line containing "money" anywhere; in the saved layout that is
                // the line right after the opening brace.
                if (line.Contains("money"))
                {
                    string msg = "";
                    int kol = 0;
                    for (int e = 0; e < line.Length; e++)
                    {

                        if (line[e] == ' ')
                        {
                            kol++;
                        }
                        msg += line[e].ToString();
                        if (kol == 2)
                        {
                            break;
                        }
                    }
                    line = line.Replace(msg, "");
                    AllMoney = float.Parse(line);
                    break;
                }
            }

            return AllMoney;

        }
        /// <summary>
        /// Adds the amount to the running total and also records it in the history, then refreshes
        /// the history text, label and progress bar; the argument is returned unchanged.
        /// </summary>
        public float AddMoney(float count)
        {
            AllMoney += count;

            HistoryOnlyNumber.Add(count);
            HistoryX();



            ReloadLabelMoney();
            ReSumMission();

            return count;
        }
        /// <summary>
        /// Reads only the lines after "history:" up to the first line with a semicolon, stripping
        /// the "index : " prefix, so "0 : 25" adds 25. It appends without clearing, so it relies on
        /// ReadInfoFromFile having cleared the list.
        /// </summary>
        public void ResearchWhatInHistroy()
        {
            bool enabled = false;

            for (int i = 0; i < Info.Count; i++)
            {
                string line = Info[i];
                if (line.Contains("history:"))
                {
                    enabled = true;
                }
                else if (enabled)
                {
                    if (line.Contains(";"))
                    {
                        break;
                    }
                    int kol = 0;
                    string msg = "";
                    for (int e = 0; e < line.Length; e++)
                    {

                        if (line[e] == ' ')
                        {
                            kol++;
                        }
                        msg += line[e].ToString();
                        if (kol == 2)
                        {
                            break;
                        }
                    }
                    line = line.Replace(msg, "");

                    HistoryOnlyNumber.Add(float.Parse(line));
                }
            }
            HistoryX();
        }
        /// <summary>
        /// Numbers entries from zero on every rebuild, so after a deletion the labels shift:
        /// amounts [10, 20] give "0 : 10" and "1 : 20".
        /// </summary>
        public void HistoryX()
        {
            History.Clear();
            for (int i = 0; i < HistoryOnlyNumber.Count; i++)
            {
                History.Add(i.ToString() + " : " + HistoryOnlyNumber[i].ToString());
            }

        }
        public void ReSumMission()
        {
            // With AllMoney 50 and Cell 200 this gives 25. Cell 0 with money 0 gives NaN and
            // becomes 0; positive money over 0 gives infinity and is clamped to 100. The cast
            // truncates, so 33.3 becomes 33, and the clamp keeps the value inside the default
            // progress bar range.
            float RES = (AllMoney / Cell) * 100;
            if (float.IsNaN(RES))
            {
                RES = 0;
            }
            if (RES > 100)
            {
                RES = 100;
            }
            if (RES < 0)
            {
                RES = 0;
            }
            pb.Value = (int)RES;
            CellL.Text = Cell.ToString();
        }
        /// <summary>
        /// Writes the layout the readers expect, for example "{", "money : 50", "history:", "0 :
        /// 10", ";", "mission : 200", "}"; History already carries the "index : " prefix that
        /// ResearchWhatInHistroy strips again on load.
        /// </summary>
        public void SaveDB(string filePath)
        {
            string fullText = "";
            fullText += ("{\nmoney : " + AllMoney.ToString() + "\nhistory:\n");
            for (int i = 0; i < History.Count; i++)
            {
                fullText += (History[i] + "\n");
            }
            fullText += (";\nmission : " + Cell.ToString() + "\n}");

            System.IO.File.WriteAllText(filePath, fullText);
        }
        /// <summary>
        /// Replaces the total with the plain sum of the history, discarding any value set from the
        /// file or by a SET query.
        /// </summary>
        public void ReSumMoneyFromHistory()
        {
            float resA = 0f;

            for (int i = 0; i < HistoryOnlyNumber.Count; i++)
            {
                resA += HistoryOnlyNumber[i];
            }
            AllMoney = resA;
            ReloadLabelMoney();
            ReSumMission();
        }
        public void ReloadLabelMoney()
        {
            MoneyLabel.Text = AllMoney.ToString();
        }
        public void _Debug_Log_PrintInfo()
        {
            for (int i = 0; i < Info.Count; i++)
            {
                Console.WriteLine(Info[i]);
            }
        }
        /// <summary>
        /// Rebuilds the list box from History; with Debug each entry is also written to the
        /// console.
        /// </summary>
        public void reloadHistory(bool Debug = false)
        {
            if (HistoryBox.Items.Count > 0)
            {
                HistoryBox.Items.Clear();
            }
            for (int i = 0; i < History.Count; i++)
            {
                if (Debug)
                {
                    Console.WriteLine(History[i]);
                }
                HistoryBox.Items.Add(History[i]);
            }

        }
        /// <summary>
        /// RemoveAt throws ArgumentOutOfRangeException for a bad index; the total and the list box
        /// are left unchanged until refreshed.
        /// </summary>
        public void DeleteFromHistory(int indx)
        {
            HistoryOnlyNumber.RemoveAt(indx);
            HistoryX();
        }
        public void CreateFile(string filepath, string name)
        {
            // Builds "<folder>\<name>.db" holding zero money, one zero history entry and a zero
            // mission; an existing file of that name is overwritten.
            var fullpath = filepath + "\\" + name + ".db";
            System.IO.File.WriteAllText(fullpath, "{\nmoney : 0\nhistory:\n0 : 0\n;\nmission : 0\n}");
        }
        public void ReloadHistorySum(string sum, int index)
        {
            // A non-numeric string makes float.Parse throw before anything changes; the total is
            // not recalculated here.
            HistoryOnlyNumber[index] = float.Parse(sum);
            HistoryX();
            reloadHistory();
        }

        /// <summary>
        /// The command is chosen by substring in the order GET, SET, FUNC, so a query containing
        /// both "GET" and "SET" runs GET; anything else returns an empty list.
        /// </summary>
        public List<string> QueryDB(string Q, bool DebugLastMessage = false)
        {
            List<string> RETURN = new List<string>();
            if (Q.Contains("GET"))
            {
                List<string> newK = new List<string>();



                if (Q.Contains("name("))
                {
                    String[] result1 = Q.Split(new string[] { "name(" }, 2, StringSplitOptions.RemoveEmptyEntries);
                    String[] result2 = result1[1].Split(new string[] { ")" }, 2, StringSplitOptions.RemoveEmptyEntries);
                    // For "GET name(`money`,`mission`)" this yields "`money`" and "`mission`"; the
                    // limit of two pieces leaves "a,b,c" as "a" and "b,c".
                    String[] result3 = result2[0].Split(new string[] { "," }, 2, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < result3.Length; i++)
                    {
                        result3[i] = result3[i].Replace("`", "");


                        // History names produce no value, so they are skipped in both lists.
                        if (result3[i].Contains("history"))
                        {

                        }
                        else
                        {

                            if (result3[i].Contains("money"))
                            {
                                RETURN.Add(AllMoney.ToString());
                            }
                            else if (result3[i].Contains("mission"))
                            {
                                RETURN.Add(Cell.ToString());
                            }
                        }
                        // Only a name that gave a value is kept, so newK and RETURN line up.
                        if (RETURN.Count > newK.Count)
                        {
                            newK.Add(result3[i]);
                        }


                    }

                }

                // The summary text is appended as one extra element after the values, so the list
                // is one longer than the number of values.
                if (DebugLastMessage)
                {
                    string LastD = "Data Get:\n";
                    for (int i = 0; i < RETURN.Count; i++)
                    {
                        LastD += newK[i] + " -> " + RETURN[i] + "\n";
                    }
                    RETURN.Add(LastD);
                }
                return RETURN;

            }
            else if (Q.Contains("SET"))
            {
                List<string> names = new List<string>();
                List<string> setL = new List<string>();
                if (Q.Contains("name("))
                {
                    String[] result1 = Q.Split(new string[] { "name(" }, 2, StringSplitOptions.RemoveEmptyEntries);
                    String[] result2 = result1[1].Split(new string[] { ")" }, 2, StringSplitOptions.RemoveEmptyEntries);
                    String[] result3 = result2[0].Split(new string[] { "," }, 2, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < result3.Length; i++)
                    {
                        result3[i] = result3[i].Replace("`", "");
                        names.Add(result3[i]);
                    }
                }
                // For "SET name(`money`) set(500)" AllMoney becomes 500; values keep any
                // backticks, so a quoted value makes float.Parse throw.
                if (Q.Contains("set("))
                {
                    String[] result1 = Q.Split(new string[] { "set(" }, 2, StringSplitOptions.RemoveEmptyEntries);
                    String[] result2 = result1[1].Split(new string[] { ")" }, 2, StringSplitOptions.RemoveEmptyEntries);
                    String[] result3 = result2[0].Split(new string[] { "," }, 2, StringSplitOptions.RemoveEmptyEntries);
                    // Only the names that have a value in set() are set; the others stay as they are.
                    for (int i = 0; i < names.Count && i < result3.Length; i++)
                    {
                        setL.Add(result3[i]);
                        if (names[i].Contains("money"))
                        {
                            AllMoney = float.Parse(result3[i]);
                        }
                        else if (names[i].Contains("mission"))
                        {
                            Cell = float.Parse(result3[i]);
                        }
                    }
                    ReloadLabelMoney();
                    ReSumMission();
                }
                // Each name is paired with the value given for it, including names that matched
                // neither money nor mission and so changed nothing.
                string LastD = "New Data is :\n";
                for (int i = 0; i < setL.Count; i++)
                {
                    LastD += names[i] + " -> " + setL[i] + "\n";
                }
                RETURN.Add(LastD);

                return RETURN;
            }
            else if (Q.Contains("FUNC"))
            {
                string LastD = "We Use Func:\n";
                int fSum = 0;
                // A FUNC query containing "reSumUseHistory" recomputes the total from the history
                // and reports it as call number 1.
                if (Q.Contains("reSumUseHistory"))
                {
                    fSum++;
                    LastD += fSum.ToString() + " : reSumUseHistory\n";
                    ReSumMoneyFromHistory();

                }

                RETURN.Add(LastD);
                return RETURN;


            }
            else
            {
                return RETURN;
            }

        }

    }
}
