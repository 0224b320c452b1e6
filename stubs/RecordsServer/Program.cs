// Заглушка веб-приложения Google Apps Script с таблицей рекордов, к которому обращается MainWindow.RunCommand.
// GET /exec?a=add&name=…&score=…&right=…&wrong=… дописывает рекорд строкой в records.txt (в папке запуска),
// любой другой GET /exec отвечает одной строкой: BEGIN, рекорды через \\r\\n, END.
using System.Net;
using System.Text;

const string file = "records.txt";
var listener = new HttpListener();
listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://localhost:8080/");
listener.Start();
Console.WriteLine("Таблица рекордов: " + string.Join(", ", listener.Prefixes));
while (true)
{
    var context = listener.GetContext();
    var query = context.Request.QueryString;
    string answer;
    if (query["a"] == "add")
    {
        File.AppendAllText(file, $"{query["name"]} --- {query["score"]} --- {query["right"]} --- {query["wrong"]}\n");
        answer = "Рекорд добавлен";
    }
    else
        answer = "BEGIN" + string.Join(@"\\r\\n", File.Exists(file) ? File.ReadAllLines(file) : new string[0]) + "END";
    var bytes = Encoding.UTF8.GetBytes(answer);
    context.Response.ContentType = "text/plain; charset=utf-8";
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}
