/*
 * Console walk-through that calls each BLL.News operation once against the database that
 * DbHelperSQL.connectionString names, printing what comes back. It inserts two items, finds the
 * second by its channel, then reads, updates, replies to and finally deletes that one item. Each
 * step therefore depends on the row the earlier steps created.
 */
using System;
using System.Data;
namespace Example
{
    /// <summary>
    /// 示例:对 BLL.News 的每个操作各调用一次,并输出结果
    /// </summary>
    class Program
    {
        static readonly BLL.News bll = new BLL.News();

        static void Main()
        {
            bll.Insert(NewItem("第一条新闻", 1));
            bll.Insert(NewItem("第二条新闻", 2));
            Console.WriteLine("GetList(\"\"): " + bll.GetList("").Tables[0].Rows.Count + " 条");
            // Compares an empty filter with a whitespace-only one; the tests expect both to list
            // every item.
            Console.WriteLine("GetList(\" \"): " + bll.GetList(" ").Tables[0].Rows.Count + " 条");
            // Takes the first ChannelId=2 row. On a database that already held such rows, this may
            // not be the item just inserted, and an empty result throws here.
            DataRow row = bll.GetList("ChannelId=2").Tables[0].Rows[0];
            int id = Convert.ToInt32(row["WorkId"]);
            Console.WriteLine("GetList(\"ChannelId=2\"): WorkId=" + id + " " + row["WorkName"]);
            Console.WriteLine("Exists(" + id + "): " + bll.Exists(id) + ", Exists(-1): " + bll.Exists(-1));
            Model.News model = bll.GetModelByCache(id);
            Print("GetModelByCache(" + id + ")", model);
            Console.WriteLine("GetModelByCache(-1): " + (bll.GetModelByCache(-1) == null ? "null" : "?"));
            // The model came from GetModelByCache, so Update writes these edits back under the
            // same WorkId, and the re-read below shows them.
            model.WorkName = "第二条新闻(已修改)";
            model.ShowMan = 9;
            bll.Update(model);
            Print("Update 后 GetModelByCache(" + id + ")", bll.GetModelByCache(id));
            bll.ReplyAdd(NewReply(id, "第一条回复"));
            bll.ReplyAdd(NewReply(id, "第二条回复"));
            foreach (DataRow reply in bll.GetReplyList(id).Tables[0].Rows)
            {
                Console.WriteLine("GetReplyList(" + id + "): ReplyId=" + reply["ReplyId"] + " " + reply["Content"] + " (" + reply["UserName"] + ")");
            }
            bll.Delete(id);
            // After Delete, both the item and its replies are expected to be gone, so this prints
            // False and 0.
            Console.WriteLine("Delete 后 Exists(" + id + "): " + bll.Exists(id) + ", GetReplyList: " + bll.GetReplyList(id).Tables[0].Rows.Count + " 条");
        }

        static Model.News NewItem(string name, int channel)
        {
            Model.News model = new Model.News();
            model.ChannelId = channel;
            model.WorkName = name;
            model.Content = name + "的内容";
            model.Writer = "编辑";
            model.ShowMan = 1;
            model.PublishTime = DateTime.Now;
            return model;
        }

        static Model.NewsReply NewReply(int workId, string content)
        {
            Model.NewsReply reply = new Model.NewsReply();
            reply.WorkId = workId;
            reply.Content = content;
            reply.UserName = "读者";
            reply.SendTime = DateTime.Now;
            return reply;
        }

        static void Print(string call, Model.News model)
        {
            Console.WriteLine(call + ": " + model.WorkName + ", " + model.Content + ", 频道 " + model.ChannelId + ", ShowMan " + model.ShowMan + ", " + model.PublishTime);
        }
    }
}
