// Stand-in for the game's server (a separate program, not part of this project): answers the
// client's [ServerRpc] calls (src/LoginCheck.cs) through the networking stand-in's server side,
// from the world in world.json. State lives in memory. One line is printed per call answered:
// "client N (who): Call(args) -> what was sent".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FishNet.Connection;
using FishNet.Managing.Server;
using GlobalData;
using UnityEngine;

namespace GameServer
{
    public class Server
    {
        // Codes for ClientErrorMessage (the client shows "Error: CODE").
        public const int ErrorNoCharacter = 2001;      // RequestCharacterFromServer: no character at that index
        public const int ErrorNotLoggedIn = 2002;      // a character call before an accepted login
        public const int ErrorNoItem = 3002;           // UserRequestEquipItem: no such inventory id
        public const int ErrorNotNearStarbase = 4001;  // UserRequestToDock
        public const int ErrorNotNearWormhole = 4002;  // UserRequestToSystem
        public const int ErrorNoSuchPlayer = 5001;     // ClientToClientMessage: that player is not online

        const float ReachDistance = 10f;
        const string Behaviour = "LoginCheck";

        class Session
        {
            public NetworkConnection conn;
            public Account account;
            public Character character;
            public bool inSystem;
            public bool docked;
            public Vector2 velocity;
            public int target = -1;
        }

        readonly object gate = new object();
        readonly string worldFile;
        readonly TextWriter log;
        readonly Dictionary<NetworkConnection, Session> sessions = new Dictionary<NetworkConnection, Session>();
        ServerManager server;
        World world;
        DateTime startTime;
        int nextDischargeId = 1;

        /// <param name="worldFile">The world data; default world.json beside this assembly.</param>
        /// <param name="log">Where the one-line-per-call output goes; default the console.</param>
        public Server(string worldFile = null, TextWriter log = null)
        {
            this.worldFile = worldFile ?? Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "world.json");
            this.log = log ?? Console.Out;
        }

        /// <summary>The server's start time, as sent with SendUserSystemInfo.</summary>
        public DateTime StartTime => startTime;

        /// <summary>Loads the world afresh and listens on 127.0.0.1; 0 picks a free port. Returns the port.</summary>
        public ushort Start(ushort port)
        {
            lock (gate)
            {
                world = JsonUtility.FromJson<World>(File.ReadAllText(worldFile));
                startTime = DateTime.UtcNow;
                sessions.Clear();
                var manager = new ServerManager();
                manager.OnClientConnected += conn => Handle(conn, () => Connected(conn));
                manager.OnClientDisconnected += conn => Handle(conn, () => Disconnected(conn));
                manager.OnServerRpc += (conn, type, method, args) => Handle(conn, () => Call(conn, method, args));
                manager.StartConnection(port); // throws SocketException when the port is taken
                server = manager;
                return server.Port;
            }
        }

        public void Stop()
        {
            ServerManager stopping;
            lock (gate)
            {
                stopping = server;
                server = null;
            }
            stopping?.StopConnection();
        }

        void Handle(NetworkConnection conn, Action action)
        {
            lock (gate)
            {
                if (server == null)
                    return;
                try { action(); }
                catch (Exception e) { Print($"client {conn.ClientId}: error: {e}"); }
            }
        }

        void Print(string line)
        {
            lock (log)
            {
                log.WriteLine(line);
                log.Flush();
            }
        }

        void Say(Session s, string call, string result)
        {
            string who = s.character != null ? s.character.name : s.account?.email;
            Print($"client {s.conn.ClientId}{(who != null ? $" ({who})" : "")}: {call} -> {result}");
        }

        void Send(Session s, string method, params object[] args) => server.SendTargetRpc(s.conn, Behaviour, method, args);

        #region Connections
        void Connected(NetworkConnection conn)
        {
            sessions[conn] = new Session { conn = conn };
            Print($"client {conn.ClientId}: connected");
        }

        void Disconnected(NetworkConnection conn)
        {
            if (!sessions.TryGetValue(conn, out Session s))
                return;
            string left = LeaveSystem(s);
            sessions.Remove(conn);
            Say(s, "disconnected", left);
        }
        #endregion

        void Call(NetworkConnection conn, string method, object[] a)
        {
            Session s = sessions[conn];
            switch (method)
            {
                case "SendDataToServer": Login(s, (LoginRequest)a[0]); break;
                case "RequestNewCharacter": NewCharacter(s, (string)a[0], (int)a[1]); break;
                case "RequestCharacterFromServer": ChooseCharacter(s, (int)a[0]); break;
                case "UserPingServerFor": Ping(s, (DateTime)a[0]); break;
                case "UpdatePosition": Position(s, (Vector2)a[0], (float)a[1], (Vector2)a[2]); break;
                case "UserKeyToServer": Key(s, (KeyCode)a[0], (bool)a[1]); break;
                case "UserClearKeys": ClearKeys(s); break;
                case "UserTargetObject": Target(s, (bool)a[0], (int)a[1]); break;
                case "UserRequestToDock": Dock(s); break;
                case "UserRequestToUnDock": Undock(s); break;
                case "UserRequestToSystem": Warp(s); break;
                case "UserRequestEquipItem": Equip(s, (int)a[0]); break;
                case "ClientToServerMessage": Chat(s, (string)a[0], (ChatChannel)a[1]); break;
                case "ClientToClientMessage": Whisper(s, (string)a[0], (int)a[1]); break;
                // ServerPing and UserPingToServer (the echo of SendUserServerTime) need no answer.
            }
        }

        #region Login and characters
        void Login(Session s, LoginRequest request)
        {
            string call = $"SendDataToServer({request?.Username})";
            Account account = world.accounts.FirstOrDefault(x => string.Equals(x.email, request?.Username, StringComparison.OrdinalIgnoreCase));
            if (account == null || account.password != request.Password)
            {
                Send(s, "RespondToClient", (int)LoginStates.InvalidInfo);
                Say(s, call, "RespondToClient(InvalidInfo)");
                return;
            }
            Send(s, "RespondToClient", (int)account.state);
            if (account.state != LoginStates.Accepted)
            {
                Say(s, call, $"RespondToClient({account.state})");
                return;
            }
            LeaveSystem(s);
            s.account = account;
            s.character = null;
            Send(s, "GiveClientCharacterOptions", CharacterOptions(account).ToByteArray());
            Say(s, call, $"RespondToClient(Accepted), GiveClientCharacterOptions({account.characters.Count})");
        }

        LoginCharactersPacket CharacterOptions(Account account)
        {
            List<Character> c = account.characters;
            return new LoginCharactersPacket
            {
                names = c.Select(x => x.name).ToArray(),
                affinity = c.Select(x => x.affinity).ToArray(),
                currency = c.Select(x => (long)x.currency).ToArray(),
                level = c.Select(x => x.experience / 1000).ToArray(),
                shipImage = c.Select(x => ShipOf(x).spriteID).ToArray(),
                systemName = c.Select(x => SystemOf(x).name).ToArray(),
            };
        }

        void NewCharacter(Session s, string name, int affinity)
        {
            string call = $"RequestNewCharacter(\"{name}\", {affinity})";
            if (s.account == null)
            {
                Send(s, "ClientErrorMessage", ErrorNotLoggedIn);
                Say(s, call, $"ClientErrorMessage({ErrorNotLoggedIn})");
                return;
            }
            int error = name == null || name.Length < 3 || name.Length > 16 ? 0
                : !Regex.IsMatch(name, @"^[A-Za-z0-9',\-. ]+$") ? 3
                : world.accounts.SelectMany(x => x.characters).Any(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase)) ? 2
                : -1;
            if (error >= 0)
            {
                Send(s, "InvalidUsername", error);
                Say(s, call, $"InvalidUsername({error})");
                return;
            }
            StarSystem start = world.systems.First(x => x.id == world.startSystem);
            int nextInventoryId = world.accounts.SelectMany(x => x.characters).SelectMany(x => x.inventory).Select(x => x.inventoryID).DefaultIfEmpty(0).Max() + 1;
            s.account.characters.Add(new Character
            {
                id = world.accounts.SelectMany(x => x.characters).Select(x => x.id).DefaultIfEmpty(1000).Max() + 1,
                name = name,
                affinity = affinity,
                currency = world.startCurrency,
                ship = world.startShip,
                system = start.id,
                position = start.spawn,
                inventory = world.startInventory.Select(x => new InventoryEntry
                {
                    inventoryID = nextInventoryId++, itemID = x.itemID, itemType = x.itemType, quantity = x.quantity, equipped = x.equipped,
                }).ToList(),
            });
            Send(s, "GiveClientCharacterOptions", CharacterOptions(s.account).ToByteArray());
            Say(s, call, $"GiveClientCharacterOptions({s.account.characters.Count})");
        }

        void ChooseCharacter(Session s, int index)
        {
            string call = $"RequestCharacterFromServer({index})";
            int error = s.account == null ? ErrorNotLoggedIn : index < 0 || index >= s.account.characters.Count ? ErrorNoCharacter : 0;
            if (error != 0)
            {
                Send(s, "ClientErrorMessage", error);
                Say(s, call, $"ClientErrorMessage({error})");
                return;
            }
            LeaveSystem(s);
            s.character = s.account.characters[index];
            Say(s, call, EnterSystem(s, true));
        }
        #endregion

        #region Entering and leaving a system
        /// <summary>The entering sequence for the character's system; tells the others there of the ship.</summary>
        string EnterSystem(Session s, bool withInventory)
        {
            Character c = s.character;
            StarSystem system = SystemOf(c);
            s.inSystem = true;
            s.docked = false;
            s.velocity = Vector2.zero;
            s.target = -1;

            Send(s, "SendCharacterInfo", new CharacterPacket
            {
                name = c.name, affinity = c.affinity, currency = c.currency, experience = c.experience,
                skills = new SkillsScript(c.skills ?? new Dictionary<SkillTypes, int>(), c.experience).ToPacket(),
            }.ToByteArray());
            Send(s, "SendUserSystemInfo", new SystemDataPacket
            {
                Name = system.name, systemID = system.id, galaxyID = 0, pos = system.pos, DangerDepth = system.dangerDepth,
                Connections = system.objects.Where(x => x.type == ObjectTypes.Wormhole).Select(x => x.link).Distinct().ToArray(),
            }.ToByteArray(), startTime);
            byte[] ship = ShipPacket(s);
            Send(s, "SendPlayerShipToUser", ship);

            var packets = new List<byte[]> { ship };
            var types = new List<ObjectTypes> { ObjectTypes.StarShip };
            foreach (SpaceObject o in system.objects)
            {
                packets.Add(ObjectPacket(o));
                types.Add(o.type);
            }
            List<Session> others = Others(s);
            foreach (Session other in others)
            {
                packets.Add(ShipPacket(other));
                types.Add(ObjectTypes.StarShip);
            }
            Send(s, "SendUserSystemObjects", packets.ToByteArraySpecial(), types.ToArray());
            Send(s, "SendUserSystemNebula", system.nebula.ToByteArray());
            string sent = $"SendCharacterInfo, SendUserSystemInfo({system.name}), SendPlayerShipToUser({c.id}), SendUserSystemObjects({packets.Count}), SendUserSystemNebula";
            if (withInventory)
            {
                Send(s, "SendPlayerInventoryToUser", InventoryPacketOf(c).ToByteArray());
                sent += $", SendPlayerInventoryToUser({c.inventory.Count})";
            }
            foreach (Session other in others)
                Send(other, "SendUserSystemObject", ship, ObjectTypes.StarShip);
            if (others.Count > 0)
                sent += $"; SendUserSystemObject({c.id}) to {others.Count} other(s)";
            return sent;
        }

        /// <summary>Takes the ship out of its system and tells the others there.</summary>
        string LeaveSystem(Session s)
        {
            if (!s.inSystem)
                return "nothing";
            List<Session> others = Others(s);
            s.inSystem = false;
            s.docked = false;
            foreach (Session other in others)
                Send(other, "RemoveUserSystemDynamicObject", s.character.id);
            return $"RemoveUserSystemDynamicObject({s.character.id}) to {others.Count} other(s)";
        }

        /// <summary>The other players in the same system.</summary>
        List<Session> Others(Session s) => sessions.Values
            .Where(x => x != s && x.inSystem && s.character != null && x.character.system == s.character.system).ToList();

        List<Session> InSystem(int systemId) => sessions.Values.Where(x => x.inSystem && x.character.system == systemId).ToList();
        #endregion

        #region Flying
        void Ping(Session s, DateTime clientTime)
        {
            DateTime now = DateTime.UtcNow;
            double delay = (now - clientTime.ToUniversalTime()).TotalSeconds;
            Send(s, "SendUserServerTime", now, delay);
            Say(s, "UserPingServerFor", $"SendUserServerTime(delay {delay:0.000} s)");
        }

        bool InPlay(Session s, string call)
        {
            if (s.inSystem)
                return true;
            Say(s, call, "ignored (no ship in a system)");
            return false;
        }

        void Position(Session s, Vector2 position, float rotation, Vector2 velocity)
        {
            string call = $"UpdatePosition({position.x:0.##}, {position.y:0.##})";
            if (!InPlay(s, call))
                return;
            s.character.position = position;
            s.character.rotation = rotation;
            s.velocity = velocity;
            byte[] packet = new DynamicObjectDataPacket { objectID = s.character.id, position = position, rotation = rotation, velocity = velocity }.ToByteArray();
            List<Session> others = Others(s);
            foreach (Session other in others)
                Send(other, "UpdateDynamicObjectInfo", packet);
            Say(s, call, $"stored; UpdateDynamicObjectInfo to {others.Count} other(s)");
        }

        void Key(Session s, KeyCode key, bool down)
        {
            string call = $"UserKeyToServer({key}, {down})";
            if (!InPlay(s, call))
                return;
            ShipActionType action;
            switch (key)
            {
                case KeyCode.W: action = ShipActionType.Forward; break;
                case KeyCode.S: action = ShipActionType.Brake; break;
                case KeyCode.A: action = ShipActionType.Left; break;
                case KeyCode.D: action = ShipActionType.Right; break;
                case KeyCode.Space: action = ShipActionType.Shoot; break;
                default: Say(s, call, "ignored (not W/S/A/D/Space)"); return;
            }
            List<Session> others = Others(s);
            foreach (Session other in others)
                Send(other, "UpdateShipObjectAction", s.character.id, action, down);
            string sent = $"UpdateShipObjectAction({action}) to {others.Count} other(s)";
            if (key == KeyCode.Space && down)
                sent += "; " + Fire(s);
            Say(s, call, sent);
        }

        void ClearKeys(Session s)
        {
            if (!InPlay(s, "UserClearKeys"))
                return;
            ShipActionType[] released = { ShipActionType.Forward, ShipActionType.Brake, ShipActionType.Left, ShipActionType.Right };
            List<Session> others = Others(s);
            foreach (Session other in others)
                foreach (ShipActionType action in released)
                    Send(other, "UpdateShipObjectAction", s.character.id, action, false);
            Say(s, "UserClearKeys", $"UpdateShipObjectAction(released) to {others.Count} other(s)");
        }

        void Target(Session s, bool staticObject, int id)
        {
            string call = $"UserTargetObject({(staticObject ? "static" : "dynamic")}, {id})";
            if (!InPlay(s, call))
                return;
            s.target = id;
            Say(s, call, "stored");
        }

        /// <summary>Fires the first equipped weapon: a projectile, or a beam when it is a beam weapon and a target is set.</summary>
        string Fire(Session s)
        {
            Character c = s.character;
            InventoryEntry equipped = c.inventory.FirstOrDefault(x => x.itemType == ItemType.Weapon && x.equipped);
            WeaponData weapon = equipped == null ? null : world.weapons.FirstOrDefault(x => x.itemID == equipped.itemID);
            if (weapon == null)
                return "no weapon equipped";
            int id = nextDischargeId++;
            byte[] packet;
            if (weapon.dischargeType == DischargeType.Beam)
            {
                ObjectTypes? targetType = TypeInSystem(c.system, s.target);
                if (targetType == null)
                    return "beam weapon without a target";
                packet = new BeamObjectPacket
                {
                    beamID = id, target = s.target, size = weapon.size, damage = weapon.damage, range = weapon.range, speed = weapon.speed,
                    dischargeTypeId = weapon.dischargeTypeId, DamageType = weapon.damageType, DischargeType = DischargeType.Beam,
                    dischargeModifiers = new DischargeModifier[0], position = Vector2.zero, rotation = 0,
                    ownerID = c.id, ownerType = ObjectTypes.StarShip, hitTargetID = s.target, targetType = targetType.Value,
                }.ToByteArray();
            }
            else
            {
                float angle = c.rotation * Mathf.Deg2Rad;
                Vector2 facing = new Vector2(-Mathf.Sin(angle), Mathf.Cos(angle));
                packet = new ProjectileObjectPacket
                {
                    projectileID = id, target = s.target, size = weapon.size, damage = weapon.damage, range = weapon.range, speed = weapon.speed,
                    dischargeTypeId = weapon.dischargeTypeId, DamageType = weapon.damageType, DischargeType = DischargeType.Projectile,
                    dischargeModifiers = new DischargeModifier[0], position = c.position, rotation = c.rotation,
                    Velocity = s.velocity + facing * weapon.speed,
                }.ToByteArray();
            }
            List<Session> present = InSystem(c.system);
            foreach (Session other in present)
                Send(other, "SendUserSystemDischargeObject", packet, weapon.dischargeType);
            int systemId = c.system;
            ServerManager firedOn = server;
            Task.Delay(TimeSpan.FromSeconds(weapon.range / Math.Max(weapon.speed, 0.001f))).ContinueWith(_ => Handle(s.conn, () =>
            {
                if (server != firedOn)
                    return;
                List<Session> there = InSystem(systemId);
                foreach (Session other in there)
                    Send(other, "RemoveUserSystemDischargeObject", id);
                Print($"discharge {id}: range covered -> RemoveUserSystemDischargeObject to {there.Count} player(s)");
            }));
            return $"SendUserSystemDischargeObject({weapon.dischargeType} {id}) to {present.Count} player(s)";
        }

        /// <summary>The type of the object or ship with this id in the system, or null.</summary>
        ObjectTypes? TypeInSystem(int systemId, int id)
        {
            SpaceObject o = world.systems.First(x => x.id == systemId).objects.FirstOrDefault(x => x.id == id);
            if (o != null)
                return o.type;
            if (InSystem(systemId).Any(x => x.character.id == id))
                return ObjectTypes.StarShip;
            return null;
        }
        #endregion

        #region Stations and wormholes
        SpaceObject Nearest(Session s, ObjectTypes type) => SystemOf(s.character).objects
            .Where(x => x.type == type && Vector2.Distance(x.position, s.character.position) <= ReachDistance)
            .OrderBy(x => Vector2.Distance(x.position, s.character.position)).FirstOrDefault();

        void Dock(Session s)
        {
            if (!InPlay(s, "UserRequestToDock"))
                return;
            SpaceObject starbase = Nearest(s, ObjectTypes.Starbase);
            if (starbase == null)
            {
                Send(s, "ClientErrorMessage", ErrorNotNearStarbase);
                Say(s, "UserRequestToDock", $"ClientErrorMessage({ErrorNotNearStarbase})");
                return;
            }
            s.docked = true;
            s.velocity = Vector2.zero;
            s.character.position = starbase.position;
            Send(s, "SendPlayerDockInformation", new StationInfoPacket
            {
                name = starbase.name, description = starbase.description, objectID = starbase.id, position = starbase.position,
            }.ToByteArray());
            Say(s, "UserRequestToDock", $"SendPlayerDockInformation({starbase.name})");
        }

        void Undock(Session s)
        {
            if (!InPlay(s, "UserRequestToUnDock"))
                return;
            s.docked = false;
            Send(s, "SendPlayerUndock");
            Say(s, "UserRequestToUnDock", "SendPlayerUndock");
        }

        void Warp(Session s)
        {
            if (!InPlay(s, "UserRequestToSystem"))
                return;
            SpaceObject wormhole = Nearest(s, ObjectTypes.Wormhole);
            if (wormhole == null)
            {
                Send(s, "ClientErrorMessage", ErrorNotNearWormhole);
                Say(s, "UserRequestToSystem", $"ClientErrorMessage({ErrorNotNearWormhole})");
                return;
            }
            string left = LeaveSystem(s);
            StarSystem from = SystemOf(s.character);
            StarSystem to = world.systems.First(x => x.id == wormhole.link);
            // Arrive 5 units beside the wormhole that leads back, or at the system's spawn point.
            SpaceObject back = to.objects.FirstOrDefault(x => x.type == ObjectTypes.Wormhole && x.link == from.id);
            s.character.system = to.id;
            s.character.position = back != null ? back.position + new Vector2(5, 0) : to.spawn;
            Say(s, "UserRequestToSystem", $"{left}; {EnterSystem(s, false)}");
        }
        #endregion

        void Equip(Session s, int inventoryId)
        {
            string call = $"UserRequestEquipItem({inventoryId})";
            InventoryEntry item = s.character?.inventory.FirstOrDefault(x => x.inventoryID == inventoryId);
            if (item == null)
            {
                Send(s, "ClientErrorMessage", ErrorNoItem);
                Say(s, call, $"ClientErrorMessage({ErrorNoItem})");
                return;
            }
            item.equipped = !item.equipped;
            Send(s, "ServerRespondUserEquip", inventoryId, item.equipped);
            Say(s, call, $"ServerRespondUserEquip({inventoryId}, {item.equipped})");
        }

        #region Chat
        void Chat(Session s, string text, ChatChannel channel)
        {
            string name = s.character?.name ?? s.account?.email ?? $"client {s.conn.ClientId}";
            server.SendObserversRpc(Behaviour, "ServerToClientsMessage", $"{name}: {text}", channel);
            Say(s, $"ClientToServerMessage(\"{text}\", {channel})", $"ServerToClientsMessage to everyone");
        }

        /// <summary>A private message goes to the player whose character (ship) id is playerId, on the System channel.</summary>
        void Whisper(Session s, string text, int playerId)
        {
            string call = $"ClientToClientMessage(\"{text}\", {playerId})";
            Session to = sessions.Values.FirstOrDefault(x => x.character != null && x.character.id == playerId);
            if (to == null)
            {
                Send(s, "ClientErrorMessage", ErrorNoSuchPlayer);
                Say(s, call, $"ClientErrorMessage({ErrorNoSuchPlayer})");
                return;
            }
            string name = s.character?.name ?? s.account?.email ?? $"client {s.conn.ClientId}";
            Send(to, "ClientTargetMessage", $"{name} (private): {text}", (int)ChatChannel.System);
            Say(s, call, $"ClientTargetMessage to client {to.conn.ClientId}");
        }
        #endregion

        #region Packets
        StarSystem SystemOf(Character c) => world.systems.First(x => x.id == c.system);

        ShipTemplate ShipOf(Character c) => world.ships.FirstOrDefault(x => x.name == c.ship) ?? world.ships[0];

        byte[] ShipPacket(Session s)
        {
            Character c = s.character;
            ShipTemplate ship = ShipOf(c);
            return new StarShipObjectPacket
            {
                name = c.name, objectID = c.id, objectAcc = ship.acceleration, objectMaxVel = ship.maxVelocity,
                objectAngularRot = ship.angularRotation, objectWeight = ship.weight, spriteID = ship.spriteID,
                position = c.position, rotation = c.rotation, docked = s.docked,
            }.ToByteArray();
        }

        static byte[] ObjectPacket(SpaceObject o)
        {
            switch (o.type)
            {
                case ObjectTypes.Star:
                    return new StarObjectPacket
                    {
                        name = o.name, objectID = o.id, objectScale = o.scale, objectOrbitRadius = o.orbitRadius, objectSpeed = o.orbitSpeed,
                        objectAngle = o.orbitAngle, objectRotSpeed = o.rotationSpeed, objectOrbitParent = o.orbitParent, position = o.position, starClass = o.starClass,
                    }.ToByteArray();
                case ObjectTypes.Planet:
                    return new PlanetObjectPacket
                    {
                        name = o.name, objectID = o.id, objectScale = o.scale, objectOrbitRadius = o.orbitRadius, objectSpeed = o.orbitSpeed,
                        objectAngle = o.orbitAngle, objectRotSpeed = o.rotationSpeed, objectOrbitParent = o.orbitParent, position = o.position, planetType = o.planetType,
                    }.ToByteArray();
                case ObjectTypes.Moon:
                    return new MoonObjectPacket
                    {
                        name = o.name, objectID = o.id, objectScale = o.scale, objectOrbitRadius = o.orbitRadius, objectSpeed = o.orbitSpeed,
                        objectAngle = o.orbitAngle, objectRotSpeed = o.rotationSpeed, objectOrbitParent = o.orbitParent, position = o.position,
                    }.ToByteArray();
                case ObjectTypes.Wormhole:
                    return new WormholeObjectPacket
                    {
                        name = o.name, objectID = o.id, objectScale = o.scale, objectOrbitRadius = o.orbitRadius, objectSpeed = o.orbitSpeed,
                        objectAngle = o.orbitAngle, objectRotSpeed = o.rotationSpeed, objectOrbitParent = o.orbitParent, position = o.position, colour = o.colour,
                    }.ToByteArray();
                case ObjectTypes.Starbase:
                    return new StarBaseObjectPacket { name = o.name, objectID = o.id, spriteID = o.spriteID, position = o.position, rotation = o.rotation }.ToByteArray();
                case ObjectTypes.AiStation:
                    return new AiStationObjectPacket { name = o.name, objectID = o.id, spriteID = o.spriteID, position = o.position, rotation = o.rotation }.ToByteArray();
                default:
                    throw new InvalidDataException($"world.json: object {o.id} has type {o.type}, which this server does not send.");
            }
        }

        static InventoryPacket InventoryPacketOf(Character c) => new InventoryPacket
        {
            inventoryIDs = c.inventory.Select(x => x.inventoryID).ToArray(),
            itemIDs = c.inventory.Select(x => x.itemID).ToArray(),
            itemTypes = c.inventory.Select(x => x.itemType).ToArray(),
            itemQuantities = c.inventory.Select(x => x.quantity).ToArray(),
            itemEquipped = c.inventory.Select(x => x.equipped).ToArray(),
        };
        #endregion
    }
}
