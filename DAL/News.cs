/*
 * Reads and writes news topics in the Work_Topic table and their replies in Work_Reply, building
 * each SQL statement in a StringBuilder and running it through DbHelperSQL. Lookups use a count
 * query, filtered select lists and the WORK_Getnews stored procedure, while deletion goes through
 * the Work_deleteNews procedure. Inserts and updates pass text columns as SqlParameters that first
 * go through ToText, but write numbers, flags and dates straight into the statement text. No
 * method keeps state between calls, so they can be called in any order.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility;
namespace DAL
{
	/// <summary>
	/// 数据访问类:News
	/// </summary>
	public class News
	{
		public News()
		{}
		#region  BasicMethod
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(int WorkId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from Work_Topic");
            strSql.Append(" where WorkId=" + WorkId + "");
            object obj = DbHelperSQL.GetSingle(strSql.ToString());
            int cmdresult;
            // GetSingle may return null or DBNull, and both count as zero, so an empty result
            // reads as "no record" rather than throwing in int.Parse.
            if ((Object.Equals(obj, null)) || (Object.Equals(obj, System.DBNull.Value)))
            {
                cmdresult = 0;
            }
            else
            {
                cmdresult = int.Parse(obj.ToString());
            }
            // Any nonzero count means the record exists, so duplicate rows with the same WorkId
            // also give true.
            if (cmdresult == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 显示新闻列表
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * ");
            strSql.Append("from Work_Topic ");
            // An empty or whitespace-only strWhere returns the whole table, and a null strWhere
            // throws here because Trim is called on it.
            if (strWhere.Trim() != "")
            {
                // strWhere is appended as SQL text, so it must be a complete condition over
                // Work_Topic columns, e.g. "ChannelId=3" gives "select * from Work_Topic  where
                // ChannelId=3 order by WorkId".
                strSql.Append(" where " + strWhere);
            }
            strSql.Append(" order by WorkId ");
            return DbHelperSQL.Query(strSql.ToString());
        }
        /// <summary>
        /// 显示回复列表
        /// </summary>
        public DataSet GetReplyList(int WorkId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * ");
            strSql.Append("from Work_Reply ");
            // Only replies to the one topic are returned, in ReplyId order, and an unknown WorkId
            // gives an empty table rather than an error.
            strSql.Append(" where WorkId=" + WorkId);
            strSql.Append(" order by ReplyId ");
            return DbHelperSQL.Query(strSql.ToString());
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Model.News GetModel(int NewsId)
        {
            SqlParameter[] parameters = {
					new SqlParameter("@NewsId", SqlDbType.Int,4)
			};
            parameters[0].Value = NewsId;
            Model.News model = new Model.News();
            // Only the first table of the procedure's result is read, and within it only the first
            // row.
            DataSet ds = DbHelperSQL.RunProcedure("WORK_Getnews", parameters, "News");
            // WorkId is set from the argument before the row check, but that model is dropped and
            // null is returned when the procedure finds no row.
            model.WorkId = NewsId;
            if (ds.Tables[0].Rows.Count > 0)
            {
                // A DBNull ChannelId turns into "" through ToString, so the property is left unset
                // instead of making int.Parse throw.
                if (ds.Tables[0].Rows[0]["ChannelId"].ToString() != "")
                {
                    model.ChannelId = int.Parse(ds.Tables[0].Rows[0]["ChannelId"].ToString());

                }
                model.WorkName = ds.Tables[0].Rows[0]["WorkName"].ToString();
                model.Content = ds.Tables[0].Rows[0]["Content"].ToString();
                // PublishTime and ShowMan have no such empty check, so a null value in either
                // column makes Parse throw a FormatException.
                model.PublishTime = DateTime.Parse(ds.Tables[0].Rows[0]["PublishTime"].ToString());
                model.ShowMan = int.Parse(ds.Tables[0].Rows[0]["ShowMan"].ToString());
                return model;
            }
            else
            {
                return null;
            }
        }




		/// <summary>
		/// 更新一条数据
		/// </summary>
		public void Update(Model.News model)
		{
			// Numbers and flags are written into the statement text, while text columns go as
			// parameters, and Convert.ToInt16 turns each flag into a number the column accepts.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update Work_Topic set ");
			strSql.Append("ChannelId="+model.ChannelId+",");
			strSql.Append("WorkName=@WorkName,");
			strSql.Append("KeyWord=@KeyWord,");
			strSql.Append("Note=@Note,");
			strSql.Append("Writer=@Writer,");
			strSql.Append("UserId="+model.UserId+",");
			strSql.Append("UserName=@UserName,");
			strSql.Append("UserIP=@UserIP,");
			strSql.Append("ShowMan="+model.ShowMan+",");
			strSql.Append("SHowManIP=@SHowManIP,");
			strSql.Append("Ispublic="+model.Ispublic+",");
			strSql.Append("IsHide="+Convert.ToInt16(model.IsHide)+",");
			strSql.Append("IsReply="+Convert.ToInt16(model.IsReply)+",");
			// Dates are written as quoted text in the DateTime's default format for the current
			// culture, so SQL Server must be able to parse that format.
			strSql.Append("PublishTime='"+model.PublishTime+"',");
			strSql.Append("Img=@Img,");
			strSql.Append("Checker=@Checker,");
			strSql.Append("CheckIp=@CheckIp,");
			strSql.Append("CheckTime='"+model.CheckTime+"',");
			strSql.Append("Content=@Content,");
			strSql.Append("IsEnclos="+Convert.ToInt16(model.IsEnclos)+"");
			// A WorkId that matches no row changes nothing, and the row count from ExecuteSql is
			// not checked.
			strSql.Append(" where WorkId="+model.WorkId+"");
			// Each parameter name must match its placeholder above, and ToText makes a null
			// property store an empty string rather than NULL.
			SqlParameter[] parameters = {
					new SqlParameter("@WorkName", ToText(model.WorkName)),
					new SqlParameter("@KeyWord", ToText(model.KeyWord)),
					new SqlParameter("@Note", ToText(model.Note)),
					new SqlParameter("@Writer", ToText(model.Writer)),
					new SqlParameter("@UserName", ToText(model.UserName)),
					new SqlParameter("@UserIP", ToText(model.UserIP)),
					new SqlParameter("@SHowManIP", ToText(model.SHowManIP)),
					new SqlParameter("@Img", ToText(model.Img)),
					new SqlParameter("@Checker", ToText(model.Checker)),
					new SqlParameter("@CheckIp", ToText(model.CheckIp)),
					new SqlParameter("@Content", ToText(model.Content))
			};
            DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
		}


		/// <summary>
		/// 增加一条数据
		/// </summary>
		public void Add(Model.News model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into Work_Topic(");
			// The 20 columns listed here must match the 20 values appended below one by one, and
			// in the same order. WorkId is not listed, so the new row's id comes from the database
			// and is not returned.
			strSql.Append("ChannelId,WorkName,KeyWord,Note,Writer,UserId,UserName,UserIP,ShowMan,SHowManIP,Ispublic,IsHide,IsReply,PublishTime,Img,Checker,CheckIp,CheckTime,Content,IsEnclos");
			strSql.Append(")");
			strSql.Append(" values (");
			strSql.Append(""+model.ChannelId+",");
			strSql.Append("@WorkName,");
			strSql.Append("@KeyWord,");
			strSql.Append("@Note,");
			strSql.Append("@Writer,");
			strSql.Append(""+model.UserId+",");
			strSql.Append("@UserName,");
			strSql.Append("@UserIP,");
			strSql.Append(""+model.ShowMan+",");
			strSql.Append("@SHowManIP,");
			strSql.Append(""+model.Ispublic+",");
			strSql.Append(""+Convert.ToInt16(model.IsHide)+",");
			strSql.Append(""+Convert.ToInt16(model.IsReply)+",");
			strSql.Append("'"+model.PublishTime+"',");
			strSql.Append("@Img,");
			strSql.Append("@Checker,");
			strSql.Append("@CheckIp,");
			strSql.Append("'"+model.CheckTime+"',");
			strSql.Append("@Content,");
			strSql.Append(""+Convert.ToInt16(model.IsEnclos)+"");
			strSql.Append(")");
			SqlParameter[] parameters = {
					new SqlParameter("@WorkName", ToText(model.WorkName)),
					new SqlParameter("@KeyWord", ToText(model.KeyWord)),
					new SqlParameter("@Note", ToText(model.Note)),
					new SqlParameter("@Writer", ToText(model.Writer)),
					new SqlParameter("@UserName", ToText(model.UserName)),
					new SqlParameter("@UserIP", ToText(model.UserIP)),
					new SqlParameter("@SHowManIP", ToText(model.SHowManIP)),
					new SqlParameter("@Img", ToText(model.Img)),
					new SqlParameter("@Checker", ToText(model.Checker)),
					new SqlParameter("@CheckIp", ToText(model.CheckIp)),
					new SqlParameter("@Content", ToText(model.Content))
			};
			DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
		}
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(int workid)
        {
            SqlParameter[] parameters = {
					new SqlParameter("@WorkId", SqlDbType.Int,4)
			};
            parameters[0].Value = workid;
            int result;
            // The id goes to the procedure as @WorkId, and whatever the delete covers beyond that
            // is decided inside Work_deleteNews.
            DbHelperSQL.RunProcedure("Work_deleteNews", parameters, out result);
        }

        /// <summary>
        /// 回复操作
        /// </summary>
        public void ReplyAdd(Model.NewsReply model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into Work_Reply(");
            // The 14 columns match the 14 values below in order. IsHide and IsEnclos are fixed in
            // the statement instead of taken from the model.
            strSql.Append("WorkId,Content,UserName,SendIp,SendTime,IsPublic,IsHide,bad,good,well,Checker,CheckIp,CheckTime,IsEnclos");
            strSql.Append(")");
            strSql.Append(" values (");
            strSql.Append("" + model.WorkId + ",");
            strSql.Append("@Content,");
            strSql.Append("@UserName,");
            strSql.Append("@SendIp,");
            strSql.Append("'" + model.SendTime + "',");
            strSql.Append("" + model.IsPublic + ",");
            // Each new reply is written with IsHide 0, whatever the model holds.
            strSql.Append("0,");
            strSql.Append("" + model.bad + ",");
            strSql.Append("" + model.good + ",");
            strSql.Append("" + model.well + ",");
            strSql.Append("@Checker,");
            strSql.Append("@CheckIp,");
            strSql.Append("'" + model.CheckTime + "',");
            // Each new reply is written with IsEnclos 1.
            strSql.Append("1");
            strSql.Append(")");
            SqlParameter[] parameters = {
					new SqlParameter("@Content", ToText(model.Content)),
					new SqlParameter("@UserName", ToText(model.UserName)),
					new SqlParameter("@SendIp", ToText(model.SendIp)),
					new SqlParameter("@Checker", ToText(model.Checker)),
					new SqlParameter("@CheckIp", ToText(model.CheckIp))
			};
            DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// Turns null into "" and anything else into its ToString text, so every text parameter
        /// carries a string value.
        /// </summary>
        private static object ToText(object value)
        {
            return value == null ? "" : value.ToString();
        }
		#endregion  BasicMethod
		#region  ExtensionMethod

		#endregion  ExtensionMethod
	}
}
