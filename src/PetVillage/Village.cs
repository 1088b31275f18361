/*
 * Keeps a village as a list of placed tiles plus four building objects, and packs them into keyed
 * parts a to f that Conv turns into a base64 string and back. Deserialize rebuilds every part and
 * then calls Init(), which cleans up the tile list and, when BaseBuildings is empty, fills the
 * building and decoration lists from the TileType enum. Init(GameState) passes game state on to
 * each tile in all three lists. SetTile and SetPet change the tile at one position, and SetPet
 * ends by running Init() again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.PetVillage
{
    public class Village
    {
        public int BG;
        /// <summary>
        /// Placed tiles; after Init() it holds at most one tile per position, and every position is
        /// above zero.
        /// </summary>
        public List<VillageTile> Tiles = new List<VillageTile>();
        /// <summary>
        /// BaseBuildings and BaseDecorations are not serialized; Init() fills them from the
        /// TileType enum.
        /// </summary>
        public List<VillageTile> BaseBuildings = new List<VillageTile>();
        public List<VillageTile> BaseDecorations = new List<VillageTile>();
        public Tavern Tavern = new Tavern();
        public Dojo Dojo = new Dojo();
        public StrategyRoom StrategyRoom = new StrategyRoom();
        public Museum Museum = new Museum();

        public Village()
        {
        }

        public Village(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Returns a B64 string for this item
        /// </summary>
        public string Serialize()
        {
            var ret = new StringBuilder();
            // Deserialize reads key "a" back by splitting it on '&' and skipping empty pieces.
            Conv.AppendList(ret, Tiles, "a");
            Conv.AppendValue(ret, "b", Tavern.Serialize());
            Conv.AppendValue(ret, "c", BG);
            Conv.AppendValue(ret, "d", Dojo.Serialize());
            Conv.AppendValue(ret, "e", StrategyRoom.Serialize());
            Conv.AppendValue(ret, "f", Museum.Serialize());
            return Conv.ToBase64(ret + "", "Village");
        }

        /// <summary>
        /// Fills the object from a B64 string
        /// </summary>
        public void Deserialize(string base64String)
        {
            // An empty input is only logged; parsing still goes on with it.
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("Village.Deserialize with empty value!");
            }

            string[] p = Conv.StringPartsFromBase64(base64String, "Village");
            Tiles = new List<VillageTile>();
            var str = Conv.getStringFromParts(p, "a");
            foreach (string s in str.Split('&'))
            {
                if (!string.IsNullOrEmpty(s))
                {
                    Tiles.Add(new VillageTile(s));
                }
            }
            Tavern = new Tavern(Conv.getStringFromParts(p, "b"));
            BG = Conv.getIntFromParts(p, "c");            
            Dojo = new Dojo(Conv.getStringFromParts(p, "d"));
            StrategyRoom = new StrategyRoom(Conv.getStringFromParts(p, "e"));
            Museum = new Museum(Conv.getStringFromParts(p, "f"));
            Init();
        }

        public void Init()
        {
            // Keyed by position, so the first tile seen at a position wins and later duplicates
            // are dropped, as are positions of zero or below. For example, tiles at positions 5, 5
            // and 0 leave one tile, the first one at 5.
            var tiles = new Dictionary<int, VillageTile>();
            foreach (var t in Tiles)
            {
                VillageTile exist;
                tiles.TryGetValue(t.Position, out exist);
                if (exist == null && t.Position > 0)
                    tiles.Add(t.Position, t);
            }

            Tiles = new List<VillageTile>();
            foreach (var t in tiles)
            {
                Tiles.Add(t.Value);
            }

            // An empty village always gets one Fishing tile at position 30.
            if (Tiles.Count == 0)
                Tiles.Add(new VillageTile
                    {LayerTop = TileType.Fishing, Position = 30});


            if (BaseBuildings.Count == 0)
            {
                // Sorts enum values by number. Non-zero values below 100 become buildings on the
                // top layer. Values from 100 to 119 become bottom-layer decorations. Values of 120
                // and above, except Selector, become top-layer decorations. For example, 105 goes
                // to a bottom decoration and 130 to a top one.
                foreach (TileType type in System.Enum.GetValues(typeof (TileType)))
                {
                    if ((int) type != 0 && (int) type < 100)
                        BaseBuildings.Add(new VillageTile {LayerTop = type});
                    if ((int) type >= 100 && type != TileType.Selector)
                        if ((int) type < 120)
                            BaseDecorations.Add(new VillageTile {LayerBottom = type});
                        else
                            BaseDecorations.Add(new VillageTile {LayerTop = type});
                }
            }
        }

        public void Init(Data.GameState state)
        {
            foreach (var tile in Tiles)
            {
                tile.Init(state);
            }
            foreach (var tile in BaseBuildings)
            {
                tile.Init(state);
            }
            foreach (var tile in BaseDecorations)
            {
                tile.Init(state);
            }
        }

        public void SetTile(Data.GameState state, VillageTile tile, int pos)
        {
            VillageTile exist = Tiles.FirstOrDefault(x => x.Position == pos);
            // A null tile removes whatever tile is at pos; if nothing is there, the method returns
            // before the list is re-sorted.
            if (tile == null)
            {
                if (exist == null)
                    return;
                Tiles.Remove(exist);
            }
            else
            {
                // A new instance is built from the tile's serialized form, so the caller's object
                // is never stored in Tiles.
                tile = new VillageTile(tile.Serialize());
                if (tile.IsBuilding)
                {
                    // A building may appear on only one tile: any other tile with the same top
                    // layer loses it, but that tile stays in the list with its other layers.
                    foreach (var t in Tiles)
                    {
                        if (t.LayerTop == tile.LayerTop)
                        {
                            t.LayerTop = TileType.None;
                            t.ImageTop = null;
                        }
                    }
                }

                if (exist == null)
                {
                    exist = tile;
                    Tiles.Add(exist);
                }
                else
                {
                    // When merging into an existing tile, only one layer changes per call, and a
                    // non-zero bottom layer takes precedence over the top layer.
                    if ((int) tile.LayerBottom != 0)
                    {
                        exist.ImageBottom = null;
                        exist.LayerBottom = tile.LayerBottom;
                    }
                    else if ((int) tile.LayerTop != 0)
                    {
                        exist.ImageTop = null;
                        exist.LayerTop = tile.LayerTop;
                    }
                }

                exist.Position = pos;
                exist.Init(state);
            }
            // Tiles is sorted by position after each change.
            Tiles = Tiles.OrderBy(x => x.Position).ToList();
        }

        public void SetPet(Data.Pet pet, int pos)
        {
            var exist = Tiles.FirstOrDefault(x => x.Position == pos);

            var replace = exist != null;
            if (exist == null)
                exist = new VillageTile {Position = pos};

            // A null pet clears the pet at pos; an empty position is never added to Tiles in this
            // case.
            if (pet == null)
            {
                exist.PetId = Data.PetType.None;
                exist.PetImage = null;
            }
            else
            {
                // Each pet type lives on at most one tile, so the pet is first cleared from every
                // other tile that has it.
                foreach (var t in Tiles)
                {
                    if (t.PetId == pet.TypeEnum)
                    {
                        t.PetId = Data.PetType.None;
                        t.PetImage = null;
                    }
                }
                exist.PetId = pet.TypeEnum;
                exist.PetImage = pet.Image;
                if (!replace)
                    Tiles.Add(exist);
            }

            // Init() rebuilds Tiles, deduplicating by position and dropping positions of zero or
            // below.
            Init();
        }

        public void UpdateDuration(Data.CDouble ms)
        {
            // Only placed tiles receive the elapsed time, not the base building or decoration
            // lists.
            foreach (var tile in Tiles)
                tile.UpdateDuration(ms);
        }
    }
}
