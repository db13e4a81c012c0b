/*
 * Wraps news and news-reply data operations for callers above the data layer. Every public method
 * passes its argument unchanged to one shared DAL.News instance and returns that call's result,
 * with no checks of its own.
 */
namespace BLL
{
    ///<summary>
    ///News 的摘要说明
    ///</summary>
    public class News
    {
        /// <summary>
        /// Static, so all News instances share one DAL.News created once when the type is first
        /// used.
        /// </summary>
        private static readonly DAL.News dal = new DAL.News();
        public News()
        { }
        #region 成员方法
        /// <summary>
        /// 是否存在此主键的新闻数据
        /// </summary>
        public bool Exists(int WorkId)
        {
            return dal.Exists(WorkId);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public System.Data.DataSet GetList(string strWhere)
        {
            // The filter string reaches dal.GetList unchanged.
            return dal.GetList(strWhere);
        }
        /// <summary>
        /// 获取回复列表
        /// </summary>
        public System.Data.DataSet GetReplyList(int WorkId)
        {
            return dal.GetReplyList(WorkId);
        }
        /// <summary>
        /// 获得数据实体
        /// </summary>
        public Model.News GetModelByCache(int NewsId)
        {
            // Each call goes straight to dal.GetModel; nothing is stored here between calls.
            return dal.GetModel(NewsId);
        }
        /// <summary>
        /// 修改新闻
        /// </summary>
        public void Update(Model.News model)
        {
            dal.Update(model);
        }
        /// <summary>
        /// 增加新闻
        /// </summary>
        public void Insert(Model.News model)
        {
            // Maps to dal.Add and returns nothing, so no new key comes back to the caller.
            dal.Add(model);
        }
        /// <summary>
        /// 删除新闻
        /// </summary>
        public void Delete(int workid)
        {
            dal.Delete(workid);
        }
        /// <summary>
        /// 增加新闻回复
        /// </summary>
        public void ReplyAdd(Model.NewsReply model)
        {
            // The reply model goes to the same dal instance as the news operations.
            dal.ReplyAdd(model);
        }
        #endregion 成员方法
    }
}
