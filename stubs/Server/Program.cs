// Stand-in for the university's server, on the paths of MobileConfig's links. It answers from
// data.json beside it: passwords, profiles, results, registrations, ledgers and the directory.
// Grades, GPAs, balances and the study summary are worked out from that data; enquiries and
// changed passwords are kept in memory for the run.
// Usage: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System.Globalization;
using System.Text.Json.Nodes;

var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
var students = data["students"].AsArray();
var enquiries = new List<string>();
var app = WebApplication.CreateBuilder(args).Build();

JsonNode Student(string reg) => students.FirstOrDefault(s => (string)s["profile"]["regno"] == reg);

JsonArray Rows(JsonNode student, string list) =>
    new JsonArray(student[list].AsArray().Select((row, i) =>
    {
        var copy = row.DeepClone();
        copy["ID"] = i + 1;
        copy["regno"] = student["profile"]["regno"].DeepClone();
        return copy;
    }).ToArray());

// The university's grading: score to grade and grade point.
(string, double) Grade(int score) => score switch
{
    >= 80 => ("A", 5.0), >= 75 => ("B+", 4.5), >= 70 => ("B", 4.0), >= 65 => ("C+", 3.5),
    >= 60 => ("C", 3.0), >= 55 => ("D+", 2.5), >= 50 => ("D", 2.0), _ => ("F", 0.0)
};

double Gpa(IEnumerable<JsonNode> results) =>
    Math.Round(results.Sum(r => (double)r["gradept"] * (double)r["CreditUnits"]) / Math.Max(1, results.Sum(r => (double)r["CreditUnits"])), 2);

JsonArray StudentResults(JsonNode student)
{
    var rows = Rows(student, "results");
    foreach (var row in rows)
    {
        var (grade, point) = Grade((int)row["score"]);
        row["grade"] = grade;
        row["gradept"] = point;
        row["result_comment"] = point > 0 ? "PASS" : "RETAKE";
        row["progid"] = student["profile"]["progid"].DeepClone();
    }
    foreach (var semester in rows.GroupBy(r => ((int)r["studyyear"], (int)r["semester"])).ToList())
    {
        var gpa = Gpa(semester);
        foreach (var row in semester) row["gpa"] = gpa;
    }
    return rows;
}

// In date order, each entry with the balance after it.
JsonArray Ledger(JsonNode student)
{
    var balance = 0m;
    var rows = Rows(student, "ledger").OrderBy(r => (DateTime)r["transactionDate"]).ToList();
    foreach (var row in rows)
    {
        var debit = decimal.Parse((string)row["dr_amount"], CultureInfo.InvariantCulture);
        var credit = decimal.Parse((string)row["cr_amount"], CultureInfo.InvariantCulture);
        balance += debit - credit;
        row["TID"] = row["ID"].DeepClone();
        row["transaction_amount"] = (int)(debit + credit);
        row["transactionType"] = debit > 0 ? "DEBIT" : "CREDIT";
        row["formated_date"] = ((DateTime)row["transactionDate"]).ToString("dd MMM yyyy", CultureInfo.InvariantCulture);
        row["curr_balance"] = balance.ToString("N0", CultureInfo.InvariantCulture);
    }
    return new JsonArray(rows.Select(r => r.DeepClone()).ToArray());
}

// The latest registration, with the CGPA over all results and the fees balance.
JsonNode Summary(JsonNode student)
{
    var summary = Rows(student, "registrations").Last().DeepClone();
    summary["cgpa"] = Gpa(StudentResults(student));
    summary["bal"] = Ledger(student).LastOrDefault()?["curr_balance"]?.DeepClone() ?? "0";
    return summary;
}

// Passwords come in a POST form, never in the URL.
app.MapPost("/COOPERP/Mobile/Loginaspx.aspx", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    return Student(form["Username"]) is JsonNode s && (string)s["password"] == form["Password"]
        ? "Accepted"
        : "Invalid registration number or password";
});

app.MapPost("/API/mobileapi.aspx", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    return (string)request.Query["act"] == "changepass"
        ? ChangePassword(Student(form["reg"]), form["oldpass"], form["newpass"])
        : "[]";
});

app.MapGet("/API/mobileapi.aspx", (HttpRequest request) =>
{
    var query = request.Query;
    var student = Student(query["reg"]);
    JsonNode reply = (string)query["act"] switch
    {
        "studdata" when student != null => new JsonArray(student["profile"].DeepClone()),
        "summarydata" when student != null => new JsonArray(Summary(student)),
        "studresults" when student != null => StudentResults(student),
        "reghistory" when student != null => Rows(student, "registrations"),
        "feesledger" when student != null => Ledger(student),
        "directory" => data["directory"][(string)query["cat"] ?? ""]?.DeepClone() ?? new JsonArray(),
        "enquiry" => Enquiry(query["sender_name"], query["sender_email"], query["message"]),
        _ => new JsonArray()
    };
    return reply is JsonValue text ? Results.Text((string)text) : Results.Text(reply.ToJsonString(), "application/json");
});

JsonNode Enquiry(string name, string email, string message)
{
    lock (enquiries)
    {
        enquiries.Add(message);
        Console.WriteLine($"Enquiry {enquiries.Count} from {name} <{email}>: {message}");
        return JsonValue.Create($"Thank you {name}, your enquiry has been received (ref ENQ-{enquiries.Count:0000}).");
    }
}

string ChangePassword(JsonNode student, string oldPassword, string newPassword)
{
    if (student == null || (string)student["password"] != oldPassword)
        return "Password not changed: the current password is wrong.";
    student["password"] = newPassword;
    return "Password changed successfully.";
}

app.Run();
