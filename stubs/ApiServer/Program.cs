// A stand-in for the product's API server, which can't be had here. It serves only the four
// routes that DBLayer.DataAccess calls and computes each answer from the request and what it holds:
// the tasks read at start from tasks.json (or --tasks FILE), and the captures and versions posted.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
string tasksFile = builder.Configuration["tasks"] ?? Path.Combine(AppContext.BaseDirectory, "tasks.json");
List<JObject> tasks = JsonConvert.DeserializeObject<List<JObject>>(File.ReadAllText(tasksFile));
List<JObject> captures = new List<JObject>();
ConcurrentDictionary<int, string> versions = new ConcurrentDictionary<int, string>();
WebApplication app = builder.Build();

app.MapPost("/saveScreenData", async (HttpRequest request) =>
{
    JObject capture = await read(request);
    lock (captures)
    {
        captures.Add(capture);
        capture["id"] = captures.Count;
    }
    return reply(capture);
});

app.MapPost("/getActiveTasks", async (HttpRequest request) =>
{
    JObject body = await read(request);
    int userid = (int)body["userid"];
    int[] companyids = JsonConvert.DeserializeObject<int[]>((string)body["companyids"]);
    return reply(tasks.Where(t => (int)t["UserFID"] == userid && companyids.Contains((int)t["CompanyFID"])));
});

app.MapPost("/getDesktopAppVersion", async (HttpRequest request) => version((int)(await read(request))["userid"]));

app.MapPost("/updateDesktopAppVersion", async (HttpRequest request) =>
{
    JObject body = await read(request);
    int userid = (int)body["userid"];
    versions[userid] = (string)body["version"];
    return version(userid);
});

app.Run();

async Task<JObject> read(HttpRequest request)
{
    using (StreamReader reader = new StreamReader(request.Body))
    {
        return JObject.Parse(await reader.ReadToEndAsync());
    }
}

IResult reply(object data)
{
    return Results.Text(JsonConvert.SerializeObject(new { type = "success", data }), "application/json");
}

IResult version(int userid)
{
    string value;
    if (!versions.TryGetValue(userid, out value))
    {
        return reply(new object[0]);
    }
    return reply(new[] { new { FieldName = "DesktopAppVersion", FieldValue = value, UserFID = userid } });
}
