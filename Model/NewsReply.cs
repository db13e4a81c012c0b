/*
 * Holds one reply's values as plain private fields behind read-write properties that store and
 * return each value unchanged, with no checks. Several property names and types match those in
 * News, but nothing in this class checks that its WorkId matches an existing News record.
 */
using System;
namespace Model
{
	public class NewsReply
	{
		private int _replyid;
        private int _workid;
        private string _content;
        private string _username;
        private string _sendip;
        private DateTime _sendtime;
        private int _ispublic;
        private bool _ishide;
        private int _bad;
        private int _good;
        private int _well;
        private string _checker;
        private string _checkip;
        private DateTime _checktime;
        private bool _isenclos;

		/// <summary>
		/// With an empty constructor, unset ints read 0, strings null, bools false, and SendTime
		/// and CheckTime read DateTime.MinValue.
		/// </summary>
		public NewsReply()
		{}
        #region Model
        public int ReplyId
        {
            set { _replyid = value; }
            get { return _replyid; }
        }
        public int WorkId
        {
            set { _workid = value; }
            get { return _workid; }
        }
        public string Content
        {
            set { _content = value; }
            get { return _content; }
        }
        public string UserName
        {
            set { _username = value; }
            get { return _username; }
        }
        public string SendIp
        {
            set { _sendip = value; }
            get { return _sendip; }
        }
        public DateTime SendTime
        {
            set { _sendtime = value; }
            get { return _sendtime; }
        }
        /// <summary>
        /// This property is spelled IsPublic here, unlike Ispublic in News, and it is also an int
        /// that accepts any value.
        /// </summary>
        public int IsPublic
        {
            set { _ispublic = value; }
            get { return _ispublic; }
        }
        public bool IsHide
        {
            set { _ishide = value; }
            get { return _ishide; }
        }
        /// <summary>
        /// bad, good and well are separate unbounded ints; the setters accept negatives, and
        /// incrementing one past int.MaxValue wraps to int.MinValue in the default unchecked
        /// context.
        /// </summary>
        public int bad
        {
            set { _bad = value; }
            get { return _bad; }
        }
        public int good
        {
            set { _good = value; }
            get { return _good; }
        }
        public int well
        {
            set { _well = value; }
            get { return _well; }
        }
        public string Checker
        {
            set { _checker = value; }
            get { return _checker; }
        }
        public string CheckIp
        {
            set { _checkip = value; }
            get { return _checkip; }
        }
        public DateTime CheckTime
        {
            set { _checktime = value; }
            get { return _checktime; }
        }
        public bool IsEnclos
        {
            set { _isenclos = value; }
            get { return _isenclos; }
        }
        #endregion Model
    }
}
