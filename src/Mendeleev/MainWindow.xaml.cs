/*
 * Runs a quiz on a periodic table of buttons: a clue is shown, and the player must click the
 * button whose Name equals that clue's answer symbol. A new game builds a question path and
 * stores, in each answer button's Tag, the question that follows it, so a correct click moves on
 * by reading the clicked button's Tag. Correct clicks add 100 points and wrong ones take away 50.
 * The game ends either when the score falls to zero or below, or when the click handler's catch is
 * reached after the last linked answer. At either end, the name, best score and click counts go as
 * a query to the settings' script URL; the same URL with no query returns the records text.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Mendeleev
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Highest score reached in the current game; this value, not the final score, is reported
        /// on a loss and sent to the records.
        /// </summary>
        private int maxScore = 0;
        /// <summary>
        /// The questions in the order they are asked this game; it stays null until the first new
        /// game.
        /// </summary>
        private List<Question> path;
        /// <summary>
        /// Index into path of the question now on screen.
        /// </summary>
        private int nextIndex;
        private int score;
        private string name;
        /// <summary>
        /// Counts every click on an element button since the last new game; clicks minus
        /// clicks_right is sent as the wrong-click count.
        /// </summary>
        private int clicks = 0;
        private int clicks_right = 0;

        public MainWindow()
        {
            InitializeComponent();
            // Keeps the element buttons disabled until a game starts; only btnNewGame stays
            // enabled.
            blockTable(true);
            // Всем кнопкам обработчик
            foreach (Button el in GetLogicalChildCollection<Button>(RootGrid).Where(e => e.Name != "btnNewGame"))
                el.PreviewMouseDown += Element_PreviewMouseDown;
        }
        /// <summary>
        /// Adds points and checks for a loss. For example, a first wrong click gives 0 - 50 = -50,
        /// which ends the game with maxScore 0, while right-wrong-wrong gives 100, 50, 0 and ends
        /// with maxScore 100.
        /// </summary>
        private void addScore(int points)//Баллы
        {
            score += points;
            maxScore = Math.Max(maxScore, score);
            lblScore.Content = $"{score} б.";
            // Zero counts as a loss as well as negative scores, so the game is lost whenever the
            // score gets back down to its starting value.
            if (score <= 0)
            {
                MessageBox.Show($"Вы проиграли со счётом {maxScore}");
                RunCommand(true);
                blockTable(true);
            }
        }
        /// <summary>
        /// Walks the whole window, not only RootGrid, so every button is switched; btnNewGame is
        /// then re-enabled so a game can always be started.
        /// </summary>
        private void blockTable(bool block)//Заблокировать таблицу
        {
            foreach (Button el in GetLogicalChildCollection<Button>(this))
                el.IsEnabled = !block;
            btnNewGame.IsEnabled = true;
        }
        /// <summary>
        /// Collects every T in the logical tree below parent, in depth-first order, with parents
        /// listed before their children.
        /// </summary>
        private static List<T> GetLogicalChildCollection<T>(DependencyObject parent) where T : DependencyObject
        {
            List<T> logicalCollection = new List<T>();
            GetLogicalChildCollection(parent, logicalCollection);
            return logicalCollection; // Вывод всех кнопок
        }
        private static void GetLogicalChildCollection<T>(DependencyObject parent, List<T> logicalCollection) where T : DependencyObject
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                // Children that are not DependencyObjects, such as plain string content, are
                // skipped and not searched further.
                if (child is DependencyObject depChild)
                {
                    if (child is T found)
                    {
                        logicalCollection.Add(found);
                    }
                    GetLogicalChildCollection(depChild, logicalCollection);
                }
            }
        }
        private void btnNewGame_Click(object sender, RoutedEventArgs e)//Новая игра
        {
            // A local copy that shadows the field, so the RemoveAt calls below leave the full
            // question list intact for later games.
            List<Question> Qs = new List<Question>(this.Qs);
            maxScore = 0;
            score = 0;
            // The first entry of the list always opens the game and is removed so it cannot be
            // drawn again.
            path = new List<Question>() { Qs[0] };//Создание пути, первый путь - водород
            Qs.RemoveAt(0);
            Random rnd = new Random();
            lblScore.Content = 0;
            clicks = clicks_right = 0;
            // Blocks until the dialog closes; a cancelled dialog gives an empty name, which
            // RunCommand still sends.
            name = Interaction.InputBox("Как Вас зовут?", "Введите имя", "Иван Петрович");
            // Draws ten more questions without repeats, because each pick is removed from the
            // local list; Next's upper bound is exclusive, so the index stays in range.
            for (byte i = 0; i < 10; i++)
            {
                int index = rnd.Next(0, Qs.Count);
                path.Add(Qs[index]);
                Qs.RemoveAt(index);
            }
            // Clears the links left on the buttons by the previous game.
            foreach (Button el in GetLogicalChildCollection<Button>(RootGrid))
                el.Tag = null;
            // Links answers to the next clue. For example, if path[0] is hydrogen and path[1] is
            // copper, button "H" gets the copper question, so clicking H shows copper's clue. Only
            // the answer buttons for path[0] through path[8] get a link.
            for (byte i = 1; i < 10; i++)
                GetByName<Button>(path[i-1].A).Tag = path[i];
            nextIndex = 0;
            MessageBox.Show(path[0].Q, "Игра начата!");
            txtQuestion.Text = path[0].Q;
            blockTable(false);
        }
        /// <summary>
        /// Looks the element up by its XAML name; the answer symbols in Qs serve as these names.
        /// </summary>
        private T GetByName<T>(string name) => (T)FindName(name);//Найти по имени
        /// <summary>
        /// Attached to PreviewMouseDown, so it runs as soon as the mouse button goes down on an
        /// element button, before a Click would be raised.
        /// </summary>
        private void Element_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            clicks++;
            // After the tenth correct answer (path[9]), that button's Tag is still null, so the
            // cast in the Question line throws; the catch then shows the win message. The 100
            // points for that answer have already been added at that point.
            try
            {
                // The answer is checked by comparing the clicked button's Name with the current
                // question's symbol.
                if (path[nextIndex].A == ((Button)sender).Name)
                {
                    addScore(100);
                    clicks_right++;
                    txtQuestion.Text = ((Question)((Button)sender).Tag).Q;
                    nextIndex = nextIndex == path.Count - 2 ? -1 : nextIndex + 1;
                }
                else
                {
                    addScore(-50);
                }
            }
            catch
            {
                // lblScore.Content already holds the text set by addScore, with its points suffix.
                MessageBox.Show($"Поздравляю! Вы прошли игру, заработав {lblScore.Content} баллов");
                RunCommand(true);
                blockTable(true);
            }
        }
        /// <summary>
        /// Q holds the clue text and A holds the Name of the button that answers it.
        /// </summary>
        private struct Question { internal string Q, A; }
        /// <summary>
        /// Returns the response body, or an empty string after showing an error message if anything
        /// fails.
        /// </summary>
        public string RunCommand(bool doAdd)
        {
            try
            {
                HttpWebRequest request;
                // Without doAdd the script URL is fetched as it is; with doAdd the player's result
                // is appended as a query, and the name is escaped so spaces and Cyrillic letters
                // survive.
                if (!doAdd)
                    request = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.ScriptUrl);
                else
                    request = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.ScriptUrl +
                                                                    "?a=add" +
                                                                    $"&name={Uri.EscapeDataString(name ?? string.Empty)}" +
                                                                    $"&score={maxScore}" +
                                                                    $"&right={clicks_right}" +
                                                                    $"&wrong={clicks - clicks_right}");
                
                // Error HTTP statuses make GetResponse throw a WebException, which goes to the
                // catch below the same way as network failures.
                var response = (HttpWebResponse)request.GetResponse();
                var body = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                response.Close();
                return body;
            }
            catch
            {
                MessageBox.Show("C Вашим интернет-подключением или с таблицей случилась беда");
            }
            return "";
        }
        private void btnRecords_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The lazy group stops at the first END, and because '.' does not match line breaks,
            // BEGIN and END must sit on the same line of the response.
            Regex regex = new Regex("BEGIN(.*?)END");
            var response = RunCommand(false);
            // The Captures of a Match hold the whole match if it succeeded and are empty if it did
            // not, so an empty or unmatched response just returns.
            var matches = regex.Match(response).Captures;
            if (matches.Count == 0)
                return;
            // The capture includes the markers, so they are removed here. The verbatim pattern
            // looks for a literal backslash pair before r and n as it appears in the body. For
            // example, "BEGINAnna 300 5 1\\r\\nBob 200 3 2END" becomes two lines.
            MessageBox.Show("Имя игрока --- Баллы --- Правильные клики --- Неправильные клики" + Environment.NewLine + matches[0].ToString().Replace("BEGIN", "").Replace("END", "").Replace(@"\\r\\n", Environment.NewLine));
        }
        /// <summary>
        /// Every A must match a button Name in the window, because the game compares against Name
        /// and uses FindName to look buttons up. The first entry must stay first, since every game
        /// starts with it.
        /// </summary>
        private List<Question> Qs = new List<Question>()
        {
            new Question() { A = "H", Q = "Это элемент является самым маленьким, лёгким и наиболее распространенным во Вселенной."},
            new Question() { A = "Ag", Q = "Лучше всех других металлов проводит электричество. "},
            new Question() { A = "Al", Q = "Это очень сильный и лёгкий металл Он часто встречается в банках с газировкой."},
            new Question() { A = "Ar", Q = "Третий самый распространённый элемент в атмосфере Земли (после азота и кислорода), название с древнегреческого означает «ленивый, медленный, неактивный»."},
            new Question() { A = "As", Q = "Он является очень токсичным элементам, который используется в крысиных ядах."},
            new Question() { A = "B", Q = "Ионы этого элемента окрашивают пламя в зелёный цвет."},
            new Question() { A = "Be", Q = "Элемент, который можно найти в форме аквамарина или изумруда."},
            new Question() { A = "C", Q = "Элемент, который может принимать формы древесного угля, графита и алмаза."},
            new Question() { A = "Ca", Q = "Этот элемент в иолоке способствует укреплению костей скелета."},
            new Question() { A = "Cd", Q = "Его можно найти в некоторых пигментах крски. "},
            new Question() { A = "Cl", Q = "Вдыхание газообразного элемента может привести к жжению в глазах, затрудненному дыханию и кожному зуду."},
            new Question() { A = "Co", Q = "Этот элемент помогает создать один из самых сильных магнитов в мире."},
            new Question() { A = "Cr", Q = "По прозванью инвалид, но крепок в деле и на вид."},
            new Question() { A = "Cu", Q = "Металл ярко-красного цвета, который является отличным проводником для электричества."},
            new Question() { A = "F", Q = "Этот элемент в газообразной форме настолько радиоактивен, что все, до чего он дотрагивается, воспламеняется."},
            new Question() { A = "Fe", Q = "Элемент ржавеет само по себе, поэтому многие элементы добавляют к нему для производства стали."},
            new Question() { A = "Ga", Q = "Ложки, сделаные из этого элемента, плавятся в горячих напитках."},
            new Question() { A = "Ge", Q = "Его используют полупроводником в мобильных телефонах и другой электронике."},
            new Question() { A = "He", Q = "Инертный элемент, являющийся самым лёгким среди благородных газов."},
            new Question() { A = "In", Q = "При быстром сгибании, издаёт громкий визгливый звук. "},
            new Question() { A = "K", Q = "Очень реактивный элемент, который горит фиолетовым пламенем."},
            new Question() { A = "Kr", Q = "Бетмону бы пригодилась твердая форма этого газа. "},
            new Question() { A = "Li", Q = "Метал, который можно с лёгкостью разрезать ножом."},
            new Question() { A = "Mg", Q = "Единственный способ потушить огонь этого элемента – это засыпать его песком."},
            new Question() { A = "Mn", Q = "Может привезти к интоксикации, галюцинациям маргунизму и резкой смене настроения."},
            new Question() { A = "Mo", Q = "Тяжелый металл, который используется во многих мощных инструментах. "},
            new Question() { A = "N", Q = "Некоторые соединения этого элемента могут вызвать головокружение или бред."},
            new Question() { A = "Na", Q = "это мягкий щелочной металл серебристо-белого цвета, под давлением натрий становится прозрачным и красным, как рубин."},
            new Question() { A = "Nb", Q = "Элемент назван в честь греческой богини, которая была наказана за тщеславие. "},
            new Question() { A = "Ne", Q = "Если пропустить через этот элемент заряд, то он будет светиться красно-оранжевым цветом."},
            new Question() { A = "Ni", Q = "Название значит \"дьявольская медь\" А еще его добавляют в стекло зелёного цвета."},
            new Question() { A = "O", Q = "Озон является формой элемента, самым распространенный элементом в земной коре."},
            new Question() { A = "P", Q = "Красный элемент, который добавляют в головку спички и в сам коробок Так он светится пока окисляется в кислородной атмосфере."},
            new Question() { A = "Pd", Q = "Изгоняет вредные химические элементы, а также многие его знают по фильму \"Железный человек 2\". "},
            new Question() { A = "Rb", Q = "Название значит \"красный\", и металл взрывается при соприкосновении с водой. "},
            new Question() { A = "Ru", Q = "Редкий маталл, который используется для того, чтобы дать ювелирным изделиям темную отделку. "},
            new Question() { A = "S", Q = "Вонючий боевой элемент, находящийся в гранатах и порохе."},
            new Question() { A = "Sc", Q = "Был назван в честь Скандинавии. "},
            new Question() { A = "Se", Q = "Название происходит от греческого, что означает «луна»."},
            new Question() { A = "Si", Q = "Этот элемент часто встречается в компьютерных микросхемах и другой электроники."},
            new Question() { A = "Sn", Q = "Металл зимой не прочен: чума здоровье точит."},
            new Question() { A = "Sr", Q = "Назван в честь шотландской деревни, он дает фейерверки красного цвета. "},
            new Question() { A = "Tc", Q = "Используется в ренгени для того, чтобы обнаружить рак костей. "},
            new Question() { A = "Ti", Q = "Этот элемент не вызывает аллергии и может быть использован для пирсинга."},
            new Question() { A = "V", Q = "Этот элемент добавляют в сталь, чтобы сделать её сильнее, и он находится во многих инструментах."},
            new Question() { A = "Y", Q = "Были слухи, что этот элемент имеет странные и мистические свойства. "},
            new Question() { A = "Zn", Q = "Из-за того, что он быстро корродирует, его добавляют в сталь для увеличения долговечности."},
            new Question() { A = "Zr", Q = "Кубик является распространенной формой этого элемента. "},
        };
    }
}
