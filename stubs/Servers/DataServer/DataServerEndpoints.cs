// Stand-in for the program's data server: every endpoint that the program's DataServer_* requests and
// DataServerFileController call, doing the work over DataStore and answering in the program's JSON
// shapes ({"Error":{"Number":0,"Message":""}, ...fields of the program's response class}). Each request
// must carry the UserId and SessionToken of a known session, otherwise the reply is error 3003. The
// /api/lanvetia/* endpoints fetch the feature service at the URL the program sends (loopback only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Servers
{
    public static class DataServerEndpoints
    {
        public const int InvalidSession = 3003;
        public const int BadRequest = 4000;
        public const int WrongPassword = 4001;
        public const int NotAllowed = 4003;
        public const int NotFound = 4004;
        public const int TooLarge = 4013;
        public const int FeatureServiceError = 5002;

        /// <summary>Text as is (quotes as \", Turkish letters unescaped), as the program's JsonUtility writes it.</summary>
        internal static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private delegate JsonObject Handler(DataStore store, DataStore.User user, JsonObject body);

        public static void Map(IEndpointRouteBuilder app, DataStore store)
        {
            // Any answer counts as connected for the program; no session is needed.
            app.MapGet("/api/connection/test", (HttpContext context) => Write(context, Ok()));

            Json(app, store, "/api/user/check", (s, user, body) => Ok("IsCreated", true));
            Json(app, store, "/api/user/changepassword", ChangePassword);
            Json(app, store, "/api/file/uploadsize", (s, user, body) => Ok("MaxUploadSize", DataStore.MaxUploadSize, "MaxRequestLength", DataStore.MaxRequestLength));
            Json(app, store, "/api/team/users", (s, user, body) => Ok("UserList", Array(s.TeamOf(user).Select(u => (JsonNode)u.UserId))));

            Json(app, store, "/api/present/info", (s, user, body) => WithVisiblePresent(s, user, body, p => Ok("PresentInfo", s.InfoOf(p))));
            Json(app, store, "/api/present/get", (s, user, body) => WithVisiblePresent(s, user, body, p => Ok("Present", p.DeepClone())));
            Json(app, store, "/api/present/add", AddPresent);
            Json(app, store, "/api/present/update", UpdatePresent);
            Json(app, store, "/api/present/rename", RenamePresent);
            Json(app, store, "/api/present/remove", (s, user, body) => WithOwnPresent(s, user, body, p =>
            {
                s.RemovePresent(DataStore.Id(p));
                return Ok();
            }));
            Json(app, store, "/api/present/share", SharePresent);
            Json(app, store, "/api/present/changegroup", ChangePresentGroup);
            Json(app, store, "/api/present/search", SearchPresent);

            Json(app, store, "/api/grouppresent/add", AddGroup);
            Json(app, store, "/api/grouppresent/all", AllGroups);
            Json(app, store, "/api/grouppresent/presents", PresentsOfGroup);
            Json(app, store, "/api/grouppresent/rename", RenameGroup);
            Json(app, store, "/api/grouppresent/remove", RemoveGroup);

            Json(app, store, "/api/scene/new", (s, user, body) => Ok("Id", s.NewSceneId()));
            Json(app, store, "/api/scene/get", GetScene);
            Json(app, store, "/api/mediabox/add", AddMediaBox);

            Json(app, store, "/api/file/datalist", FileDataList);
            Json(app, store, "/api/file/clone", (s, user, body) => WithFile(s, body, "FileId", f => Ok("CloneId", s.CloneFile(user, f).Id)));
            Json(app, store, "/api/file/preview", (s, user, body) => WithFile(s, body, "FileId", f => Ok(
                "FileFormat", f.Format,
                "PreviewData", Convert.ToBase64String(s.ReadPreview(f.Id)),
                "Description", f.Description,
                "BackgroundValue", f.BackgroundValue)));
            Json(app, store, "/api/file/download", (s, user, body) => WithFile(s, body, "FileId", f => Ok(
                "FileFormat", f.Format,
                "Data", Convert.ToBase64String(s.ReadData(f.Id)),
                "PreviewData", Convert.ToBase64String(s.ReadPreview(f.Id)))));
            app.MapPost("/api/file/upload", (HttpContext context) => UploadFile(context, store, false));
            app.MapPost("/api/file/update", (HttpContext context) => UploadFile(context, store, true));

            app.MapPost("/api/lanvetia/featurelist", (HttpContext context) => Lanvetia(context, store, GetFeatureList));
            app.MapPost("/api/lanvetia/feature", (HttpContext context) => Lanvetia(context, store, GetFeature));
        }

        // ---- users

        private static JsonObject ChangePassword(DataStore store, DataStore.User user, JsonObject body)
        {
            if (Str(body, "OldPassword") != user.Password)
            {
                return Error(WrongPassword, "The old password is wrong.");
            }
            if (Str(body, "NewPassword").Length == 0)
            {
                return Error(BadRequest, "The new password is empty.");
            }
            user.Password = Str(body, "NewPassword");
            return Ok();
        }

        // ---- presentations

        private static JsonObject AddPresent(DataStore store, DataStore.User user, JsonObject body)
        {
            if (!(body["Present"] is JsonObject present))
            {
                return Error(BadRequest, "Present is missing.");
            }
            return Ok("PresentInfo", store.InfoOf(store.AddPresent(user, (JsonObject)present.DeepClone())));
        }

        private static JsonObject UpdatePresent(DataStore store, DataStore.User user, JsonObject body)
        {
            if (!(body["Present"] is JsonObject present))
            {
                return Error(BadRequest, "Present is missing.");
            }
            JsonObject stored = store.FindPresent(Int(present, "Id"));
            if (stored == null)
            {
                return Error(NotFound, "Presentation not found: " + Int(present, "Id"));
            }
            if (DataStore.OwnerOf(stored) != user.UserId)
            {
                return Error(NotAllowed, "Only the owner can update the presentation.");
            }
            return Ok("PresentInfo", store.InfoOf(store.ReplacePresent(user, stored, (JsonObject)present.DeepClone())));
        }

        private static JsonObject RenamePresent(DataStore store, DataStore.User user, JsonObject body)
        {
            string name = Str(body, "Name").Trim();
            if (name.Length == 0)
            {
                return Error(BadRequest, "The name is empty.");
            }
            return WithOwnPresent(store, user, body, present =>
            {
                present["Name"] = name;
                present["Date"] = store.NextDate();
                return Ok();
            });
        }

        /// <summary>IsShared opens the presentation to the team; a non-empty SharedUsers narrows it to those members.</summary>
        private static JsonObject SharePresent(DataStore store, DataStore.User user, JsonObject body)
        {
            return WithOwnPresent(store, user, body, present =>
            {
                present["IsShared"] = Bool(body, "IsShared");
                if (body["SharedUsers"] is JsonArray users)
                {
                    store.SetSharedUsers(DataStore.Id(present), users.Select(u => (int)u).ToList());
                }
                return Ok();
            });
        }

        private static JsonObject ChangePresentGroup(DataStore store, DataStore.User user, JsonObject body)
        {
            DataStore.PresentGroup group = store.FindGroup(user, Int(body, "GroupPresentId"));
            if (group == null)
            {
                return Error(NotFound, "Group not found: " + Int(body, "GroupPresentId"));
            }
            return WithOwnPresent(store, user, body, present =>
            {
                present["GroupPresentId"] = group.GroupPresentId;
                group.ModifiedLong = store.NextDate();
                return GroupList(new[] { group }, new[] { store.InfoOf(present) }, new JsonObject[0]);
            });
        }

        private static JsonObject SearchPresent(DataStore store, DataStore.User user, JsonObject body)
        {
            string query = Str(body, "Query");
            var found = store.Presents
                .Where(p => store.CanSee(user, p) && ((string)p["Name"] ?? string.Empty).Contains(query, StringComparison.OrdinalIgnoreCase))
                .Select(p => (JsonNode)store.InfoOf(p));
            return Ok("UserPresentsInfo", Array(found), "SubUserPresentsInfo", new JsonArray());
        }

        // ---- presentation groups

        private static JsonObject AddGroup(DataStore store, DataStore.User user, JsonObject body)
        {
            string name = Str(body, "GroupName").Trim();
            if (name.Length == 0)
            {
                return Error(BadRequest, "The group name is empty.");
            }
            store.GroupsOf(user);
            return GroupList(new[] { store.AddGroup(user, name) }, new JsonObject[0], new JsonObject[0]);
        }

        /// <summary>The user's groups (the main one first), own presentations, and the team's presentations shared with the user.</summary>
        private static JsonObject AllGroups(DataStore store, DataStore.User user, JsonObject body)
        {
            List<DataStore.PresentGroup> groups = store.GroupsOf(user);
            var own = store.Presents.Where(p => DataStore.OwnerOf(p) == user.UserId).Select(store.InfoOf);
            var shared = store.Presents.Where(p => DataStore.OwnerOf(p) != user.UserId && store.CanSee(user, p)).Select(store.InfoOf);
            return GroupList(groups, own, shared);
        }

        private static JsonObject PresentsOfGroup(DataStore store, DataStore.User user, JsonObject body)
        {
            store.GroupsOf(user);
            DataStore.PresentGroup group = store.FindGroup(user, Int(body, "GroupPresentId"));
            if (group == null)
            {
                return Error(NotFound, "Group not found: " + Int(body, "GroupPresentId"));
            }
            var own = store.Presents.Where(p => DataStore.OwnerOf(p) == user.UserId && Int(p, "GroupPresentId") == group.GroupPresentId).Select(store.InfoOf);
            return GroupList(new[] { group }, own, new JsonObject[0]);
        }

        private static JsonObject RenameGroup(DataStore store, DataStore.User user, JsonObject body)
        {
            string name = Str(body, "GroupName").Trim();
            DataStore.PresentGroup group = store.FindGroup(user, Int(body, "GroupPresentId"));
            if (group == null || group.IsMainGroup)
            {
                return Error(NotFound, "Group not found: " + Int(body, "GroupPresentId"));
            }
            if (name.Length == 0)
            {
                return Error(BadRequest, "The group name is empty.");
            }
            group.GroupName = name;
            group.ModifiedLong = store.NextDate();
            return GroupList(new[] { group }, new JsonObject[0], new JsonObject[0]);
        }

        private static JsonObject RemoveGroup(DataStore store, DataStore.User user, JsonObject body)
        {
            DataStore.PresentGroup group = store.FindGroup(user, Int(body, "GroupPresentId"));
            if (group == null || group.IsMainGroup)
            {
                return Error(NotFound, "Group not found: " + Int(body, "GroupPresentId"));
            }
            store.RemoveGroup(user, group);
            return GroupList(store.GroupsOf(user), new JsonObject[0], new JsonObject[0]);
        }

        private static JsonObject GroupList(IEnumerable<DataStore.PresentGroup> groups, IEnumerable<JsonObject> presents, IEnumerable<JsonObject> subPresents)
        {
            return Ok(
                "GroupPresents", Array(groups.Select(g => (JsonNode)DataStore.ToJson(g))),
                "Presents", Array(presents),
                "SubPresents", Array(subPresents));
        }

        // ---- scenes and media boxes

        private static JsonObject GetScene(DataStore store, DataStore.User user, JsonObject body)
        {
            JsonObject scene = store.FindScene(user, Int(body, "SceneId"));
            return scene == null ? Error(NotFound, "Scene not found: " + Int(body, "SceneId")) : Ok("Scene", scene.DeepClone());
        }

        private static JsonObject AddMediaBox(DataStore store, DataStore.User user, JsonObject body)
        {
            if (!(body["MediaBoxData"] is JsonObject mediaBox))
            {
                return Error(BadRequest, "MediaBoxData is missing.");
            }
            return Ok("MediaBoxData", store.AddMediaBox((JsonObject)mediaBox.DeepClone()).DeepClone());
        }

        // ---- files

        private static JsonObject FileDataList(DataStore store, DataStore.User user, JsonObject body)
        {
            var ids = body["FileIds"] is JsonArray array ? array.Select(id => (int)id) : Enumerable.Empty<int>();
            var found = ids.Select(store.FindFile).Where(f => f != null)
                .Select(f => (JsonNode)new JsonObject { ["Id"] = f.Id, ["Description"] = f.Description });
            return Ok("FileDataList", Array(found));
        }

        private static JsonObject WithFile(DataStore store, JsonObject body, string idField, Func<DataStore.StoredFile, JsonObject> action)
        {
            DataStore.StoredFile file = store.FindFile(Int(body, idField));
            return file == null ? Error(NotFound, "File not found: " + Int(body, idField)) : action(file);
        }

        /// <summary>
        /// The multipart form of DataServerFileController: the four auth fields, Format, Name, Description,
        /// BackgroundValue, Data and PreviewData (binary parts), OriginalPath; an update also sends Id.
        /// </summary>
        private static async Task UploadFile(HttpContext context, DataStore store, bool isUpdate)
        {
            if (!context.Request.HasFormContentType)
            {
                await Write(context, Error(BadRequest, "A form is expected."));
                return;
            }
            IFormCollection form;
            try
            {
                form = await context.Request.ReadFormAsync();
            }
            catch (InvalidDataException exception)
            {
                await Write(context, Error(TooLarge, exception.Message));
                return;
            }
            byte[] data = await ReadPart(form, "Data");
            byte[] preview = await ReadPart(form, "PreviewData");

            JsonObject reply;
            lock (store.Gate)
            {
                int.TryParse(form["UserId"], out int userId);
                DataStore.User user = store.FindSession(userId, form["SessionToken"]);
                int.TryParse(form["Format"], out int format);
                int.TryParse(form["BackgroundValue"], out int backgroundValue);
                if (user == null)
                {
                    reply = Error(InvalidSession, "The session is not valid.");
                }
                else if ((data?.LongLength ?? 0) > DataStore.MaxUploadSize)
                {
                    reply = Error(TooLarge, "The file is larger than " + DataStore.MaxUploadSize + " bytes.");
                }
                else if (!isUpdate)
                {
                    var file = new DataStore.StoredFile
                    {
                        UserId = user.UserId,
                        Format = format,
                        Name = form["Name"].ToString(),
                        Description = form["Description"].ToString(),
                        BackgroundValue = backgroundValue,
                        OriginalPath = form["OriginalPath"].ToString()
                    };
                    reply = Ok("Id", store.AddFile(file, data ?? new byte[0], preview ?? new byte[0]).Id);
                }
                else
                {
                    int.TryParse(form["Id"], out int id);
                    DataStore.StoredFile file = store.FindFile(id);
                    if (file == null)
                    {
                        reply = Error(NotFound, "File not found: " + id);
                    }
                    else if (file.UserId != user.UserId)
                    {
                        reply = Error(NotAllowed, "Only the owner can update the file.");
                    }
                    else
                    {
                        file.Format = format;
                        if (form.ContainsKey("Name"))
                        {
                            file.Name = form["Name"].ToString();
                            file.Description = form["Description"].ToString();
                            file.BackgroundValue = backgroundValue;
                        }
                        store.WriteFile(file.Id, data, preview);
                        reply = Ok();
                    }
                }
            }
            await Write(context, reply);
        }

        /// <summary>A binary part of the form (WWWForm.AddBinaryData sends a file part), or null when absent.</summary>
        private static async Task<byte[]> ReadPart(IFormCollection form, string name)
        {
            IFormFile file = form.Files.GetFile(name);
            if (file != null)
            {
                using (var memory = new MemoryStream())
                {
                    await file.CopyToAsync(memory);
                    return memory.ToArray();
                }
            }
            return form.ContainsKey(name) ? Encoding.UTF8.GetBytes(form[name].ToString()) : null;
        }

        // ---- LANVETIA feature service (the program's data sources)

        private static async Task Lanvetia(HttpContext context, DataStore store, Func<JsonObject, Uri, Task<JsonObject>> action)
        {
            JsonObject body = await ReadBody(context);
            if (body == null)
            {
                await Write(context, Error(BadRequest, "The body is not a JSON object."));
                return;
            }
            if (store.FindSession(Int(body, "UserId"), Str(body, "SessionToken")) == null)
            {
                await Write(context, Error(InvalidSession, "The session is not valid."));
                return;
            }
            if (!Uri.TryCreate(Str(body, "Url"), UriKind.Absolute, out Uri service) || !service.IsLoopback || (service.Scheme != "http" && service.Scheme != "https"))
            {
                await Write(context, Error(BadRequest, "Only a feature service on this machine can be reached: " + Str(body, "Url")));
                return;
            }
            JsonObject reply;
            try
            {
                reply = await action(body, service);
            }
            catch (Exception exception) when (exception is HttpRequestException || exception is TaskCanceledException || exception is System.Xml.XmlException)
            {
                reply = Error(FeatureServiceError, "Feature service error: " + exception.Message);
            }
            await Write(context, reply);
        }

        /// <summary>The service's feature types (GetCapabilities), each with the geometry property named by DescribeFeatureType.</summary>
        private static async Task<JsonObject> GetFeatureList(JsonObject body, Uri service)
        {
            XDocument capabilities = XDocument.Parse(await Fetch(service, "request=GetCapabilities"));
            var featureTypes = new JsonArray();
            foreach (XElement featureType in capabilities.Descendants().Where(e => e.Name.LocalName == "FeatureType"))
            {
                string name = Child(featureType, "Name");
                XDocument schema = XDocument.Parse(await Fetch(service, "request=DescribeFeatureType&typeNames=" + Uri.EscapeDataString(name)));
                XElement geometry = schema.Descendants().FirstOrDefault(e => e.Name.LocalName == "element" && ((string)e.Attribute("type") ?? string.Empty).StartsWith("gml:"));
                featureTypes.Add(new JsonObject
                {
                    ["Name"] = name,
                    ["Title"] = Child(featureType, "Title"),
                    ["SRS"] = Child(featureType, "DefaultCRS") ?? Child(featureType, "DefaultSRS") ?? Child(featureType, "SRS"),
                    ["GeometryPropertyType"] = (string)geometry?.Attribute("name") ?? string.Empty
                });
            }
            return Ok("FeatureTypes", featureTypes);
        }

        /// <summary>GetFeature with the request's type, format, count, box and filter; the reply's Content is the service's text as is.</summary>
        private static async Task<JsonObject> GetFeature(JsonObject body, Uri service)
        {
            var query = new StringBuilder("request=GetFeature&typeNames=" + Uri.EscapeDataString(Str(body, "TypeName")));
            AddParameter(query, "outputFormat", Str(body, "OutputFormat"));
            AddParameter(query, "count", Int(body, "Count") > 0 ? Int(body, "Count").ToString() : string.Empty);
            AddParameter(query, "featureID", Str(body, "FeatureId"));
            AddParameter(query, "sortBy", Str(body, "SortBy"));
            AddParameter(query, "propertyName", Str(body, "PropertyName"));
            AddParameter(query, "cql_filter", Str(body, "Filter"));
            if (body["BoundingBox"] is JsonObject box)
            {
                string[] corners = { Str(box, "MinX"), Str(box, "MinY"), Str(box, "MaxX"), Str(box, "MaxY") };
                if (corners.All(c => c.Length > 0))
                {
                    AddParameter(query, "bbox", string.Join(",", corners) + ",EPSG:4326");
                }
            }
            return Ok("Content", await Fetch(service, query.ToString()));
        }

        private static void AddParameter(StringBuilder query, string name, string value)
        {
            if (value.Length > 0)
            {
                query.Append('&').Append(name).Append('=').Append(Uri.EscapeDataString(value));
            }
        }

        private static async Task<string> Fetch(Uri service, string query)
        {
            string url = service.ToString() + (service.Query.Length > 0 ? "&" : "?") + "service=WFS&version=2.0.0&" + query;
            using (HttpResponseMessage response = await http.GetAsync(url))
            {
                string text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException((int)response.StatusCode + " " + text);
                }
                return text;
            }
        }

        private static string Child(XElement element, string localName) =>
            element.Elements().FirstOrDefault(e => e.Name.LocalName == localName)?.Value;

        // ---- common

        private static void Json(IEndpointRouteBuilder app, DataStore store, string path, Handler handler)
        {
            app.MapPost(path, async (HttpContext context) =>
            {
                JsonObject body = await ReadBody(context);
                JsonObject reply;
                if (body == null)
                {
                    reply = Error(BadRequest, "The body is not a JSON object.");
                }
                else
                {
                    lock (store.Gate)
                    {
                        DataStore.User user = store.FindSession(Int(body, "UserId"), Str(body, "SessionToken"));
                        reply = user == null ? Error(InvalidSession, "The session is not valid.") : handler(store, user, body);
                    }
                }
                await Write(context, reply);
            });
        }

        private static JsonObject WithVisiblePresent(DataStore store, DataStore.User user, JsonObject body, Func<JsonObject, JsonObject> action)
        {
            JsonObject present = store.FindPresent(Int(body, "PresentId"));
            return present == null || !store.CanSee(user, present) ? Error(NotFound, "Presentation not found: " + Int(body, "PresentId")) : action(present);
        }

        private static JsonObject WithOwnPresent(DataStore store, DataStore.User user, JsonObject body, Func<JsonObject, JsonObject> action)
        {
            JsonObject present = store.FindPresent(Int(body, "PresentId"));
            if (present == null || !store.CanSee(user, present))
            {
                return Error(NotFound, "Presentation not found: " + Int(body, "PresentId"));
            }
            return DataStore.OwnerOf(present) != user.UserId ? Error(NotAllowed, "Only the owner can change the presentation.") : action(present);
        }

        private static async Task<JsonObject> ReadBody(HttpContext context)
        {
            try
            {
                return await JsonNode.ParseAsync(context.Request.Body) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static Task Write(HttpContext context, JsonObject reply)
        {
            context.Response.ContentType = "application/json";
            return context.Response.WriteAsync(reply.ToJsonString(JsonOptions));
        }

        /// <summary>A reply with Error 0 and the given name/value pairs.</summary>
        private static JsonObject Ok(params object[] fields)
        {
            var reply = new JsonObject { ["Error"] = new JsonObject { ["Number"] = 0, ["Message"] = string.Empty } };
            for (int i = 0; i < fields.Length; i += 2)
            {
                object value = fields[i + 1];
                reply[(string)fields[i]] = value switch
                {
                    JsonNode node => node,
                    int number => JsonValue.Create(number),
                    long number => JsonValue.Create(number),
                    bool flag => JsonValue.Create(flag),
                    _ => JsonValue.Create(value?.ToString() ?? string.Empty)
                };
            }
            return reply;
        }

        private static JsonObject Error(int number, string message) =>
            new JsonObject { ["Error"] = new JsonObject { ["Number"] = number, ["Message"] = message } };

        private static JsonArray Array(IEnumerable<JsonNode> items) => new JsonArray(items.ToArray());
        private static JsonArray Array(IEnumerable<JsonObject> items) => new JsonArray(items.Select(i => (JsonNode)i).ToArray());

        /// <summary>The program's JsonUtility writes numbers as numbers; a missing or unreadable value reads as 0.</summary>
        private static int Int(JsonObject body, string name)
        {
            JsonNode node = body[name];
            if (node is JsonValue value)
            {
                if (value.TryGetValue(out int number)) return number;
                if (value.TryGetValue(out string text) && int.TryParse(text, out number)) return number;
            }
            return 0;
        }

        /// <summary>JsonUtility writes a null string as "", so "" and a missing field both mean absent.</summary>
        private static string Str(JsonObject body, string name) =>
            body[name] is JsonValue value && value.TryGetValue(out string text) ? text : string.Empty;

        private static bool Bool(JsonObject body, string name) =>
            body[name] is JsonValue value && (value.TryGetValue(out bool flag) ? flag : value.TryGetValue(out int number) && number != 0);
    }
}
