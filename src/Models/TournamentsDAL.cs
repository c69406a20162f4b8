/*
 * Keeps teams, tournaments, tournament team lists and matches in an ADO.NET DataSet backed by two
 * XML files: TournamentSchema.xml holds the table layout and TournamentData.xml holds the rows.
 * InitializeDataSet creates _Datasource and loads its layout and rows, which the other methods
 * then index by table name. InsertNewTeam, DeleteSelectedTeams, CreateTournament, DeleteTournament
 * and SaveMatches each edit rows in memory, then call AcceptChanges and rewrite the whole data
 * file. Reads turn rows back into Team, Tournament and Match objects. Records are linked only
 * through integer ids and TournamentId filters, because no relations are defined between tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Data;

namespace TournamentMaker.Models
{
    class TournamentsDAL : MasterDAL
    {
        /// <summary>
        ///  Initialize the dataset
        /// </summary>
        internal void InitializeDataSet()
        {
            // Replaces any earlier set. Its tables come either from the saved schema or from the
            // definitions below.
            _Datasource = new DataSet();

            if (System.IO.File.Exists(@"TournamentSchema.xml"))
            {
                _Datasource.ReadXmlSchema(@"TournamentSchema.xml");
            }
            else
            {
                // When no schema file exists, the four tables are defined in code on the set
                // returned by GetDataSource, and the layout is written out so later runs take the
                // schema branch.
                var ds = GetDataSource();

                ds.DataSetName = "Tournaments";

                var dt = new DataTable
                            {
                                TableName = "Teams"
                            };
                dt.Columns.Add(new DataColumn("Id", typeof(int)));
                dt.Columns.Add(new DataColumn("Name", typeof(string)));
                // Id is the primary key, so adding a second team with the same Id throws a
                // ConstraintException.
                dt.PrimaryKey = new[] { dt.Columns["Id"] };
                ds.Tables.Add(dt);

                var tournamentTable = new DataTable
                {
                    TableName = "Tournament"
                };

                tournamentTable.Columns.Add(new DataColumn("Id", typeof(int)));
                tournamentTable.Columns.Add(new DataColumn("Name", typeof(string)));
                tournamentTable.Columns.Add(new DataColumn("TType", typeof(int)));
                tournamentTable.Columns.Add(new DataColumn("TeamsCount", typeof(int)));
                tournamentTable.Columns.Add(new DataColumn("CreationDate", typeof(DateTime)));
                tournamentTable.Columns.Add(new DataColumn("LogoImage", typeof(byte[])));
                tournamentTable.PrimaryKey = new[] { tournamentTable.Columns["Id"] };
                ds.Tables.Add(tournamentTable);

                // Has no primary key. It links tournaments to teams and holds a copy of each
                // team's name as given to CreateTournament.
                var tournamentTeamsTable = new DataTable
                {
                    TableName = "TournamentTeams"
                };
                tournamentTeamsTable.Columns.Add(new DataColumn("TournamentId", typeof(int)));
                tournamentTeamsTable.Columns.Add(new DataColumn("TeamId", typeof(int)));
                tournamentTeamsTable.Columns.Add(new DataColumn("Name", typeof(string)));
                ds.Tables.Add(tournamentTeamsTable);

                var table = new DataTable
                {
                    TableName = "Matches"
                };

                table.Columns.Add(new DataColumn("SessionNumber", typeof(int)));
                table.Columns.Add(new DataColumn("RoundNumber", typeof(int)));
                table.Columns.Add(new DataColumn("Team1Goals", typeof(int)));
                table.Columns.Add(new DataColumn("Team2Goals", typeof(int)));

                table.Columns.Add(new DataColumn("Status", typeof(MatchStatus)));

                // Each match is identified by a Guid, but this table declares no primary key.
                table.Columns.Add(new DataColumn("Id", typeof(Guid)));

                table.Columns.Add(new DataColumn("Team1Id", typeof(int)));
                table.Columns.Add(new DataColumn("Team2Id", typeof(int)));
                table.Columns.Add(new DataColumn("TournamentId", typeof(int)));
                ds.Tables.Add(table);

                ds.WriteXmlSchema("TournamentSchema.xml");
            }

            // Rows are read only when the data file exists. Otherwise the tables stay empty until
            // a write method saves them.
            if (System.IO.File.Exists(@"TournamentData.xml"))
            {
                _Datasource.ReadXml(@"TournamentData.xml");
            }

        }

        public bool? CreateTeam(Team Team)
        {

            var ds = GetDataSource();

            var oDataRow = ds.Tables["Teams"].NewRow();
            oDataRow[0] = "";

            return true;

        }

        /// <summary>
        /// Builds a new collection from every Teams row, parsing each Id through its text form. Any
        /// exception during reading makes it return null instead of a partial list.
        /// </summary>
        internal ObservableCollection<Team> GetListOfTeams()
        {
            try
            {

                var retList = new ObservableCollection<Team>();

                DataRow[] oDr = GetDataSource().Tables["Teams"].Select();

                foreach (DataRow row in oDr)
                {
                    retList.Add(new Team()
                    {
                        Id = Convert.ToInt32(row["Id"].ToString()),
                        Name = row["Name"].ToString()
                    });
                }

                return retList;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Adds one row and saves at once. A null Name throws before the row is added, and a
        /// duplicate Id fails on Rows.Add because of the primary key. Returns true whenever it
        /// finishes.
        /// </summary>
        internal bool InsertNewTeam(Team temp)
        {
            DataRow row = _Datasource.Tables["Teams"].NewRow();

            row["Id"] = temp.Id;
            row["Name"] = temp.Name.ToString();
            _Datasource.Tables["Teams"].Rows.Add(row);

            // AcceptChanges commits the row states, then WriteXml overwrites TournamentData.xml
            // with the rows of every table.
            _Datasource.AcceptChanges();
            _Datasource.WriteXml("TournamentData.xml");
            return true;
        }

        /// <summary>
        /// Removes each Teams row whose Id, compared as text, matches any team in the list. Teams
        /// not in the table are ignored, and an empty list removes nothing.
        /// </summary>
        internal void DeleteSelectedTeams(List<Team> list)
        {
            // Select returns an array, so rows can be removed from the table while this loop runs.
            var oDr = _Datasource.Tables["Teams"].Select();

            foreach (var row in oDr)
            {
                if (list.Where(x => x.Id.ToString() == row["Id"].ToString()).Count() > 0)
                {
                    _Datasource.Tables["Teams"].Rows.Remove(row);
                }
            }

            _Datasource.AcceptChanges();
            _Datasource.WriteXml("TournamentData.xml");
        }

        /// <summary>
        /// Gives the tournament the next free id, writes its row plus one TournamentTeams row per
        /// team, saves, and returns that id. The passed object's Id is not updated, and Teams must
        /// not be null.
        /// </summary>
        internal int CreateTournament(Tournament tr)
        {

            DataRow row = _Datasource.Tables["Tournament"].NewRow();

            int trid = getNewTournamentId();

            row["Id"] = trid;
            row["Name"] = tr.Name;
            row["TType"] = tr.Type;
            row["TeamsCount"] = tr.NoOfTeams;
            row["CreationDate"] = tr.CreationDate;
            row["LogoImage"] = tr.LogoImage;
            
            _Datasource.Tables["Tournament"].Rows.Add(row);


            foreach (var team in tr.Teams)
            {

                DataRow row2 = _Datasource.Tables["TournamentTeams"].NewRow();
                row2["TournamentId"] = trid;
                row2["TeamId"] = team.Id;
                row2["Name"] = team.Name;
                _Datasource.Tables["TournamentTeams"].Rows.Add(row2);
            }


            _Datasource.AcceptChanges();
            _Datasource.WriteXml("TournamentData.xml");
            return trid;
        }

        /// <summary>
        /// Returns one more than the largest stored Id, or 1 when the table is empty. With Ids 1, 2
        /// and 5 the result is 6. Gaps below the maximum are not filled, but deleting the highest
        /// tournament lets its id be issued again.
        /// </summary>
        private int getNewTournamentId()
        {
            int tournamentId = 0;

            if (_Datasource.Tables["Tournament"].Rows.Count > 0)
                tournamentId = int.Parse(_Datasource.Tables["Tournament"].Compute("max(Id)", string.Empty).ToString());
            else
                tournamentId = 0;

            return ++tournamentId;
            
        }
        /// <summary>
        /// Any exception, such as a missing table or an unset data set, yields 0 instead of
        /// propagating.
        /// </summary>
        internal int GetSavedTournamentsCount()
        {
            try
            {
                return _Datasource.Tables["Tournament"].Rows.Count;
            }
            catch (Exception)
            {
                return 0;
            }
        }

       

        /// <summary>
        /// Rebuilds every tournament with its teams, taking team names from the copies in
        /// TournamentTeams rather than from the Teams table. TournamentStatus and LeagueRule are
        /// not stored and keep their defaults.
        /// </summary>
        internal ObservableCollection<Tournament> GetAllSavedTournaments()
        {
            var retList = new ObservableCollection<Tournament>();
            
            DataRow[] oDr = GetDataSource().Tables["Tournament"].Select();

            foreach (var row in oDr)
            {
                var tr = new Tournament()
                      {
                              Id = Convert.ToInt32(row["Id"].ToString()),
                              Name = row["Name"].ToString(),
                              Type = int.Parse(row["TType"].ToString()),
                              CreationDate = DateTime.Parse(row["CreationDate"].ToString()),
                              NoOfTeams = int.Parse(row["TeamsCount"].ToString()),
                              LogoImage = (byte[])row["LogoImage"]
                     };

                tr.Teams = new System.Collections.Generic.List<Team>();


                // The filter text is built by joining the integer id onto the expression, giving
                // for example "TournamentId = 3".
                var oTeamsDr = GetDataSource().Tables["TournamentTeams"].Select("TournamentId = " + tr.Id);

                foreach (var row2 in oTeamsDr)
                {
                    tr.Teams.Add(new Team()
                    {
                        Id = Convert.ToInt32(row2["TeamId"].ToString()),
                        Name = row2["Name"].ToString()
                    });
                }

                retList.Add(tr);

            }

            return retList;

        }

        /// <summary>
        /// Removes the tournament's matches, its team links and its own row, then saves once, so
        /// the data file is written only after all three tables are updated. An id with no rows
        /// leaves the data unchanged apart from the rewrite.
        /// </summary>
        internal void DeleteTournament(int tournamentId)
        {

            //first delete matches 
            var matchList= _Datasource.Tables["Matches"].Select("TournamentId = " + tournamentId);
            foreach (var row in matchList)
            {
                _Datasource.Tables["Matches"].Rows.Remove(row);
            }

            //then the connected teams 
            var trTeamList = _Datasource.Tables["TournamentTeams"].Select("TournamentId = " + tournamentId);
            foreach (var trteam in trTeamList)
            {
                _Datasource.Tables["TournamentTeams"].Rows.Remove(trteam);
            }

            //then tournament itself
            var trList = _Datasource.Tables["Tournament"].Select("Id = " + tournamentId);

            foreach (var tr in trList)
            {
                _Datasource.Tables["Tournament"].Rows.Remove(tr);
            }


            _Datasource.AcceptChanges();
            _Datasource.WriteXml("TournamentData.xml");

        }


        /// <summary>
        /// Replaces the tournament's stored matches with the given list, so saving the same list
        /// twice leaves one copy, and an empty list clears them. Each match needs Team1 and Team2
        /// with a non-null Team.
        /// </summary>
        internal void SaveMatches(int tournamentId, IList<Match> matches)
        {
            //first remove all matches that are connected to passed tournament Id

            var oTeamsDr = _Datasource.Tables["Matches"].Select("TournamentId = " + tournamentId);
            foreach (var row in oTeamsDr)
            {
                _Datasource.Tables["Matches"].Rows.Remove(row);
            }


            foreach (var m in matches)
            {
                DataRow row = _Datasource.Tables["Matches"].NewRow();

                row["Id"] = m.Id;
                row["SessionNumber"] = m.SessionNumber;
                row["RoundNumber"] = m.RoundNumber;
                row["Team1Goals"] = m.Team1Goals;
                row["Team2Goals"] = m.Team2Goals;
                row["Status"] = m.Status;
                // Only team ids are stored. GetMatches looks the names up again in the Teams
                // table, and the standings start from zero there.
                row["Team1Id"] = m.Team1.Team.Id;
                row["Team2Id"] = m.Team2.Team.Id;
                row["TournamentId"] = tournamentId;

                _Datasource.Tables["Matches"].Rows.Add(row);
            }
            
            _Datasource.AcceptChanges();
            _Datasource.WriteXml("TournamentData.xml");

        }

        /// <summary>
        /// Rebuilds the tournament's matches from stored rows and resolves team ids against the
        /// Teams table. PostToFB is always reset to false, and each side gets a fresh
        /// TournamentTeam with zeroed counters.
        /// </summary>
        internal IList<Match> GetMatches(int tournamentId)
        {
            IList<Match> retMatches = new List<Match>();

            var ds = GetDataSource();

            var teamsList = GetListOfTeams();

            var matchList = ds.Tables["Matches"].Select("TournamentId = " + tournamentId);

            foreach (var row in matchList)
            {
                int team1Id = Convert.ToInt32(row["Team1Id"].ToString());
                int team2Id = Convert.ToInt32(row["Team2Id"].ToString());


                var team1 = teamsList.FirstOrDefault(a => a.Id == team1Id);
                var team2 = teamsList.FirstOrDefault(a => a.Id == team2Id);

                // Each missing side becomes the placeholder.
                if (team1 == null || team2 == null)
                {
                    //one or both of the teams are dummy teams

                    var dummy = new Team();
                    // Int32.MaxValue marks the placeholder. When both sides are missing, they
                    // share this one Team instance.
                    dummy.Id = Int32.MaxValue;
                    dummy.Name = "Dummy team";

                    if (team1 == null)
                        team1 = dummy;
                    if (team2 == null)
                        team2 = dummy;
                }

                var tournamentTeam1 = new TournamentTeam(team1);
                var tournamentTeam2 = new TournamentTeam(team2);

                // The flag follows the Id alone, so a stored team whose Id is Int32.MaxValue would
                // be flagged too.
                if (team1.Id == System.Int32.MaxValue)
                    tournamentTeam1.IsDummyTeam = true;
                if (team2.Id == System.Int32.MaxValue)
                    tournamentTeam2.IsDummyTeam = true;

                Match m = new Match();
                m.Id         = (Guid)row["Id"];
                m.PostToFB = false; 
                m.RoundNumber = Convert.ToInt32(row["RoundNumber"].ToString());
                m.SessionNumber =Convert.ToInt32(row["SessionNumber"].ToString());
                m.Team1Goals = Convert.ToInt32(row["Team1Goals"].ToString());
                m.Team2Goals = Convert.ToInt32(row["Team2Goals"].ToString());
                m.Status = (MatchStatus) Convert.ToInt32(row["Status"].ToString());
                
                m.Team1 = new MatchTournamentTeam()
                {
                    MatchId = (Guid)row["Id"],
                    Team = tournamentTeam1
                };

                m.Team2 = new MatchTournamentTeam()
                {
                    MatchId = (Guid)row["Id"],
                    Team = tournamentTeam2
                };



                retMatches.Add(m);

            }

            return retMatches;
        }
    }
}
