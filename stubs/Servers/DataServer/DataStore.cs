// Stand-in for the data server's database: the users and their sessions, presentations (kept as the
// JSON the program sent, echoed back verbatim), presentation groups, media boxes and uploaded files
// (metadata in memory, bytes in a folder). All in memory; one store per started server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    public sealed class DataStore
    {
        /// <summary>Largest file the program may upload, in bytes (GetUploadFileSizeResponse.MaxUploadSize).</summary>
        public const long MaxUploadSize = 100L * 1024 * 1024;
        /// <summary>Largest request body, in bytes (GetUploadFileSizeResponse.MaxRequestLength).</summary>
        public const long MaxRequestLength = 2 * MaxUploadSize + 1024 * 1024;

        public sealed class User
        {
            public int UserId;
            public string SessionToken;
            public int TeamId;
            public string Password;
            public string Name;
            public string Foundation;
        }

        public sealed class PresentGroup
        {
            public int GroupPresentId;
            public string GroupName;
            public int UserId;
            public bool IsMainGroup;
            public long ModifiedLong;
        }

        public sealed class StoredFile
        {
            public int Id;
            public int UserId;
            public int Format;
            public string Name = string.Empty;
            public string Description = string.Empty;
            public int BackgroundValue;
            public string OriginalPath = string.Empty;
        }

        private readonly object gate = new object();
        private readonly Dictionary<int, User> users = new Dictionary<int, User>();
        private readonly Dictionary<int, JsonObject> presents = new Dictionary<int, JsonObject>();
        private readonly Dictionary<int, List<int>> sharedUsers = new Dictionary<int, List<int>>();
        private readonly Dictionary<int, PresentGroup> groups = new Dictionary<int, PresentGroup>();
        private readonly Dictionary<int, JsonObject> mediaBoxes = new Dictionary<int, JsonObject>();
        private readonly Dictionary<int, StoredFile> files = new Dictionary<int, StoredFile>();
        private int lastPresentId, lastSceneId, lastMediaBoxId, lastFileId, lastGroupId;
        private long lastDate;

        public string FilesFolder { get; }

        public DataStore(string filesFolder)
        {
            FilesFolder = filesFolder;
            Directory.CreateDirectory(filesFolder);
        }

        /// <summary>The lock every endpoint holds while it reads or changes the store.</summary>
        public object Gate => gate;

        /// <summary>
        /// Makes a user known with a session, as a successful licence login would. Calling it again for
        /// the same user replaces the session (the old token then gets error 3003). A teamId above 0 puts
        /// the user in that team.
        /// </summary>
        public void RegisterSession(int userId, string sessionToken, int teamId = -1, string password = "", string name = "", string foundation = "")
        {
            if (userId <= 0 || string.IsNullOrEmpty(sessionToken))
            {
                throw new ArgumentException("A user id above 0 and a session token are needed.");
            }
            lock (gate)
            {
                users[userId] = new User
                {
                    UserId = userId,
                    SessionToken = sessionToken,
                    TeamId = teamId,
                    Password = password ?? string.Empty,
                    Name = name ?? string.Empty,
                    Foundation = foundation ?? string.Empty
                };
            }
        }

        /// <summary>The user whose session this is, or null (error 3003).</summary>
        public User FindSession(int userId, string sessionToken)
        {
            lock (gate)
            {
                return users.TryGetValue(userId, out User user) && !string.IsNullOrEmpty(sessionToken) && user.SessionToken == sessionToken ? user : null;
            }
        }

        public User FindUser(int userId) => users.TryGetValue(userId, out User user) ? user : null;

        public IEnumerable<User> TeamOf(User user) =>
            user.TeamId > 0 ? users.Values.Where(u => u.TeamId == user.TeamId).OrderBy(u => u.UserId) : new[] { user };

        /// <summary>A Windows file time (UTC) that grows with every call.</summary>
        public long NextDate()
        {
            lastDate = Math.Max(DateTime.UtcNow.ToFileTimeUtc(), lastDate + 1);
            return lastDate;
        }

        public int NewSceneId() => ++lastSceneId;

        // ---- presentations

        public IEnumerable<JsonObject> Presents => presents.Values.OrderBy(p => Id(p));

        public JsonObject FindPresent(int presentId) => presents.TryGetValue(presentId, out JsonObject present) ? present : null;

        public static int Id(JsonObject present) => (int?)present["Id"] ?? 0;
        public static int OwnerOf(JsonObject present) => (int?)present["UserId"] ?? 0;

        /// <summary>
        /// The owner sees a presentation; so do the team members it is shared with by list (the share
        /// window leaves IsShared off), or every member when it is shared with no list of users.
        /// </summary>
        public bool CanSee(User user, JsonObject present)
        {
            int owner = OwnerOf(present);
            if (owner == user.UserId)
            {
                return true;
            }
            User ownerUser = FindUser(owner);
            bool sameTeam = ownerUser != null && user.TeamId > 0 && ownerUser.TeamId == user.TeamId;
            List<int> shared = SharedUsersOf(Id(present));
            return sameTeam && (shared.Contains(user.UserId) || (((bool?)present["IsShared"] ?? false) && shared.Count == 0));
        }

        public List<int> SharedUsersOf(int presentId) => sharedUsers.TryGetValue(presentId, out List<int> list) ? list : new List<int>();

        public void SetSharedUsers(int presentId, List<int> userIds) => sharedUsers[presentId] = userIds;

        public JsonObject AddPresent(User user, JsonObject present)
        {
            present["Id"] = ++lastPresentId;
            present["UserId"] = user.UserId;
            present["Date"] = NextDate();
            present["GroupPresentId"] = GroupOrMain(user, (int?)present["GroupPresentId"] ?? 0);
            presents[lastPresentId] = present;
            return present;
        }

        public JsonObject ReplacePresent(User user, JsonObject stored, JsonObject present)
        {
            int id = Id(stored);
            present["Id"] = id;
            present["UserId"] = OwnerOf(stored);
            present["Date"] = NextDate();
            int groupPresentId = (int?)present["GroupPresentId"] ?? 0;
            present["GroupPresentId"] = GroupOrMain(user, groupPresentId > 0 ? groupPresentId : (int?)stored["GroupPresentId"] ?? 0);
            presents[id] = present;
            return present;
        }

        public void RemovePresent(int presentId)
        {
            presents.Remove(presentId);
            sharedUsers.Remove(presentId);
        }

        /// <summary>The short form of a stored presentation (PresentInfoWeb).</summary>
        public JsonObject InfoOf(JsonObject present)
        {
            User owner = FindUser(OwnerOf(present));
            var shared = new JsonArray();
            foreach (int userId in SharedUsersOf(Id(present)))
            {
                shared.Add(userId);
            }
            return new JsonObject
            {
                ["Id"] = Id(present),
                ["Name"] = (string)present["Name"] ?? string.Empty,
                ["Properties"] = (string)present["Properties"] ?? string.Empty,
                ["UserId"] = OwnerOf(present),
                ["Date"] = (long?)present["Date"] ?? 0,
                ["IsShared"] = (bool?)present["IsShared"] ?? false,
                ["Intro"] = (int?)present["Intro"] ?? 0,
                ["Logo"] = (int?)present["Logo"] ?? 0,
                ["Version"] = (int?)present["Version"] ?? 0,
                ["GroupPresentId"] = (int?)present["GroupPresentId"] ?? 0,
                ["SharedUsers"] = shared,
                ["UserInfo"] = new JsonObject
                {
                    ["Name"] = owner?.Name ?? string.Empty,
                    ["Foundation"] = owner?.Foundation ?? string.Empty
                }
            };
        }

        /// <summary>A scene with this id inside any presentation the user sees, or null.</summary>
        public JsonObject FindScene(User user, int sceneId)
        {
            foreach (JsonObject present in Presents.Where(p => CanSee(user, p)))
            {
                JsonObject scene = FindScene(present["RootGroup"] as JsonObject, sceneId);
                if (scene != null)
                {
                    return scene;
                }
            }
            return null;
        }

        private static JsonObject FindScene(JsonObject group, int sceneId)
        {
            if (group == null)
            {
                return null;
            }
            foreach (JsonObject scene in (group["Scenes"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                if (((int?)scene["Id"] ?? 0) == sceneId)
                {
                    return scene;
                }
            }
            foreach (JsonObject child in (group["Groups"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                JsonObject scene = FindScene(child, sceneId);
                if (scene != null)
                {
                    return scene;
                }
            }
            return null;
        }

        // ---- presentation groups

        /// <summary>The user's groups, the main group (created on first use) first.</summary>
        public List<PresentGroup> GroupsOf(User user)
        {
            if (!groups.Values.Any(g => g.UserId == user.UserId && g.IsMainGroup))
            {
                AddGroup(user, "Main", true);
            }
            return groups.Values.Where(g => g.UserId == user.UserId).OrderByDescending(g => g.IsMainGroup).ThenBy(g => g.GroupPresentId).ToList();
        }

        public PresentGroup FindGroup(User user, int groupPresentId) =>
            groups.TryGetValue(groupPresentId, out PresentGroup group) && group.UserId == user.UserId ? group : null;

        public PresentGroup AddGroup(User user, string name, bool isMain = false)
        {
            var group = new PresentGroup { GroupPresentId = ++lastGroupId, GroupName = name, UserId = user.UserId, IsMainGroup = isMain, ModifiedLong = NextDate() };
            groups[group.GroupPresentId] = group;
            return group;
        }

        /// <summary>Removes a group; its presentations go to the main group.</summary>
        public void RemoveGroup(User user, PresentGroup group)
        {
            int mainId = GroupsOf(user).First(g => g.IsMainGroup).GroupPresentId;
            foreach (JsonObject present in presents.Values.Where(p => ((int?)p["GroupPresentId"] ?? 0) == group.GroupPresentId))
            {
                present["GroupPresentId"] = mainId;
            }
            groups.Remove(group.GroupPresentId);
        }

        private int GroupOrMain(User user, int groupPresentId) =>
            FindGroup(user, groupPresentId)?.GroupPresentId ?? GroupsOf(user).First(g => g.IsMainGroup).GroupPresentId;

        public static JsonObject ToJson(PresentGroup group) => new JsonObject
        {
            ["GroupPresentId"] = group.GroupPresentId,
            ["GroupName"] = group.GroupName,
            ["UserId"] = group.UserId,
            ["IsActive"] = true,
            ["IsMainGroup"] = group.IsMainGroup,
            ["ModifiedLong"] = group.ModifiedLong
        };

        // ---- media boxes

        public JsonObject AddMediaBox(JsonObject mediaBox)
        {
            mediaBox["Id"] = ++lastMediaBoxId;
            mediaBoxes[lastMediaBoxId] = mediaBox;
            return mediaBox;
        }

        // ---- files

        public StoredFile FindFile(int fileId) => files.TryGetValue(fileId, out StoredFile file) ? file : null;

        public StoredFile AddFile(StoredFile file, byte[] data, byte[] preview)
        {
            file.Id = ++lastFileId;
            files[file.Id] = file;
            WriteFile(file.Id, data, preview);
            return file;
        }

        public StoredFile CloneFile(User user, StoredFile source)
        {
            var clone = new StoredFile
            {
                UserId = user.UserId,
                Format = source.Format,
                Name = source.Name,
                Description = source.Description,
                BackgroundValue = source.BackgroundValue,
                OriginalPath = source.OriginalPath
            };
            return AddFile(clone, ReadData(source.Id), ReadPreview(source.Id));
        }

        public void WriteFile(int fileId, byte[] data, byte[] preview)
        {
            if (data != null)
            {
                File.WriteAllBytes(Path.Combine(FilesFolder, fileId + ".data"), data);
            }
            if (preview != null)
            {
                File.WriteAllBytes(Path.Combine(FilesFolder, fileId + ".preview"), preview);
            }
        }

        public byte[] ReadData(int fileId) => ReadBytes(Path.Combine(FilesFolder, fileId + ".data"));
        public byte[] ReadPreview(int fileId) => ReadBytes(Path.Combine(FilesFolder, fileId + ".preview"));

        private static byte[] ReadBytes(string path) => File.Exists(path) ? File.ReadAllBytes(path) : Array.Empty<byte>();
    }
}
