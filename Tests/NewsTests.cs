using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Xunit;
namespace Tests
{
    /// <summary>
    /// 经 BLL.News 测试每个操作,数据库为进程内启动的 SQL Server 替身(stubs/SqlServer)
    /// </summary>
    public class NewsTests
    {
        static readonly BLL.News bll = new BLL.News();

        static NewsTests()
        {
            // Port 0 lets the operating system pick a free port, which Start returns. News.sql
            // must sit next to the test binaries.
            int port = SqlServerStub.TdsServer.Start(0, Path.Combine(AppContext.BaseDirectory, "News.sql"));
            // Set in the static constructor so it is in place before any test's first bll call.
            DBUtility.DbHelperSQL.connectionString = "Data Source=localhost," + port + ";User ID=sa;Password=stub";
        }

        /// <summary>
        /// 增加一条新闻,返回其 WorkId
        /// </summary>
        static int Insert(string name, int channel = 1, string content = "内容")
        {
            Model.News model = new Model.News();
            model.ChannelId = channel;
            model.WorkName = name;
            model.Content = content;
            model.ShowMan = 3;
            model.PublishTime = new DateTime(2026, 12, 1, 9, 30, 0);
            bll.Insert(model);
            // Takes the first row with this name, so names must be unique across all tests. A name
            // must also contain no single quote, since it is pasted between quotes in the filter.
            return Convert.ToInt32(bll.GetList("WorkName='" + name + "'").Tables[0].Rows[0]["WorkId"]);
        }

        static void Reply(int workId, string content)
        {
            Model.NewsReply reply = new Model.NewsReply();
            reply.WorkId = workId;
            reply.Content = content;
            reply.UserName = "读者";
            bll.ReplyAdd(reply);
        }

        static string[] Column(DataSet ds, string name)
        {
            DataRowCollection rows = ds.Tables[0].Rows;
            string[] values = new string[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                // ToString turns DBNull into "", so a NULL cell compares as an empty string.
                values[i] = rows[i][name].ToString();
            }
            return values;
        }

        [Fact]
        public void Insert_StoresTheItem_LongContentToo()
        {
            // 5000 characters is more than a 4000-character nvarchar holds, so this checks that
            // long text is stored and read back whole.
            string content = new string('长', 5000);
            int id = Insert("insert", 4, content);
            DataRow row = bll.GetList("WorkId=" + id).Tables[0].Rows[0];
            // ChannelId and ShowMan go through ToString, so the check holds whether the column
            // comes back as int or long.
            Assert.Equal(new object[] { "insert", content, "4", "3" }, new object[] { row["WorkName"], row["Content"], row["ChannelId"].ToString(), row["ShowMan"].ToString() });
        }

        [Fact]
        public void GetList_BlankWhereListsAll_FilterListsMatchesInOrder()
        {
            int first = Insert("list-a", 77);
            int second = Insert("list-b", 77);
            Insert("list-c", 78);
            // No other test uses channels 77 or 78, so exactly these two rows match, and the
            // assertion also requires them in insertion order.
            Assert.Equal(new[] { first.ToString(), second.ToString() }, Column(bll.GetList("ChannelId=77"), "WorkId"));
            Assert.Equal(Column(bll.GetList(""), "WorkId"), Column(bll.GetList(" "), "WorkId"));
            // The blank-filter list must include rows from every channel, 78 as well as 77.
            Assert.Contains("list-c", Column(bll.GetList(""), "WorkName"));
        }

        [Fact]
        public void GetList_BadFilter_ReachesCallerAsSqlException()
        {
            // A filter naming an unknown column must reach the caller as a SqlException rather
            // than come back as an empty DataSet.
            Assert.Throws<SqlException>(() => bll.GetList("NoSuchColumn=1"));
        }

        [Fact]
        public void Exists_TrueForStoredItem_FalseForMissingId()
        {
            Assert.True(bll.Exists(Insert("exists")));
            // No insert produces WorkId -1, so it stands for a missing item.
            Assert.False(bll.Exists(-1));
        }

        [Fact]
        public void GetModelByCache_ReadsStoredItem_NullForMissingId()
        {
            Model.News model = bll.GetModelByCache(Insert("model", 5));
            Assert.Equal(new object[] { "model", "内容", 5, 3, new DateTime(2026, 12, 1, 9, 30, 0) }, new object[] { model.WorkName, model.Content, model.ChannelId, model.ShowMan, model.PublishTime });
            Assert.Null(bll.GetModelByCache(-1));
            int id = Insert("model-no-channel");
            // Writes a NULL ChannelId directly through DbHelperSQL, bypassing the BLL, to check
            // that GetModelByCache reads it as 0 instead of failing.
            DBUtility.DbHelperSQL.ExecuteSql("update Work_Topic set ChannelId=null, UserId=7 where WorkId=@WorkId", new SqlParameter("@WorkId", id));
            Assert.Equal(0, bll.GetModelByCache(id).ChannelId);
        }

        [Fact]
        public void Update_ChangesTheStoredItem()
        {
            Model.News model = bll.GetModelByCache(Insert("update"));
            model.WorkName = "updated";
            model.ShowMan = 9;
            model.Ispublic = 1;
            model.IsReply = true;
            model.IsEnclos = true;
            bll.Update(model);
            Model.News read = bll.GetModelByCache(model.WorkId);
            Assert.Equal(new object[] { "updated", 9 }, new object[] { read.WorkName, read.ShowMan });
            DataRow row = bll.GetList("WorkId=" + model.WorkId).Tables[0].Rows[0];
            // IsHide was never set on the model and must read 0; the boolean flags are expected to
            // come back as "1" through ToString.
            Assert.Equal(new[] { "1", "0", "1", "1" }, new[] { row["Ispublic"].ToString(), row["IsHide"].ToString(), row["IsReply"].ToString(), row["IsEnclos"].ToString() });
        }

        [Fact]
        public void Delete_RemovesTheItemAndItsReplies()
        {
            int id = Insert("delete");
            Reply(id, "gone");
            bll.Delete(id);
            Assert.False(bll.Exists(id));
            // Deleting the item must also delete its reply, so no orphaned replies remain listed
            // under the old WorkId.
            Assert.Empty(bll.GetReplyList(id).Tables[0].Rows);
        }

        [Fact]
        public void ReplyAdd_StoresTheReply()
        {
            int id = Insert("reply");
            Reply(id, "回复");
            DataRow row = bll.GetReplyList(id).Tables[0].Rows[0];
            Assert.Equal(new object[] { "回复", "读者" }, new object[] { row["Content"], row["UserName"] });
        }

        [Fact]
        public void GetReplyList_ListsOnlyThatItemsRepliesInOrder()
        {
            int id = Insert("replies");
            Reply(id, "first");
            // A reply to another item lands between the two, so the list must both filter by
            // WorkId and keep insertion order.
            Reply(Insert("other"), "other");
            Reply(id, "second");
            Assert.Equal(new[] { "first", "second" }, Column(bll.GetReplyList(id), "Content"));
        }
    }
}
