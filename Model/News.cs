/*
 * Holds one record's values as plain private fields, each exposed through a read-write property
 * that stores and returns the value unchanged, with no validation, conversion or change
 * notification. The properties are independent of one another, so callers may create an instance
 * with the empty constructor and then assign whichever values they need, in any order.
 */
using System;
namespace Model
{
	public class News
	{
		private int _workid;
        private int _channelid;
        private string _workname;
        private string _keyword;
        private string _note;
        private string _writer;
        private int _userid;
        private string _username;
        private string _userip;
        private int _showman;
        private string _showmanip;
        private int _ispublic;
        private bool _ishide;
        private bool _isreply;
        private DateTime _publishtime;
        private string _img;
        private string _checker;
        private string _checkip;
        private DateTime _checktime;
        private string _content;
    private bool _isenclos;

		/// <summary>
		/// The constructor sets nothing, so until assigned every int reads 0, every string null,
		/// every bool false, and PublishTime and CheckTime read DateTime.MinValue.
		/// </summary>
		public News()
		{}
        #region Model
        public int WorkId
        {
            set { _workid = value; }
            get { return _workid; }
        }
        public int ChannelId
        {
            set { _channelid = value; }
            get { return _channelid; }
        }
        public string WorkName
        {
            set { _workname = value; }
            get { return _workname; }
        }
        public string KeyWord
        {
            set { _keyword = value; }
            get { return _keyword; }
        }
        public string Note
        {
            set { _note = value; }
            get { return _note; }
        }
        public string Writer
        {
            set { _writer = value; }
            get { return _writer; }
        }
        public int UserId
        {
            set { _userid = value; }
            get { return _userid; }
        }
        public string UserName
        {
            set { _username = value; }
            get { return _username; }
        }
        public string UserIP
        {
            set { _userip = value; }
            get { return _userip; }
        }
        public int ShowMan
        {
            set { _showman = value; }
            get { return _showman; }
        }
        /// <summary>
        /// The property is spelled SHowManIP, and C# names are case-sensitive, so any reference
        /// must use this exact casing rather than ShowManIP.
        /// </summary>
        public string SHowManIP
        {
            set { _showmanip = value; }
            get { return _showmanip; }
        }
        /// <summary>
        /// Ispublic is an int, not a bool, so the setter accepts any integer, including negatives,
        /// without a range check; code reading it should compare against the exact values it
        /// expects instead of treating it as a flag.
        /// </summary>
        public int Ispublic
        {
            set { _ispublic = value; }
            get { return _ispublic; }
        }
        public bool IsHide
        {
            set { _ishide = value; }
            get { return _ishide; }
        }
        public bool IsReply
        {
            set { _isreply = value; }
            get { return _isreply; }
        }
        /// <summary>
        /// DateTime is a value type, so an unset PublishTime is DateTime.MinValue rather than null;
        /// test for that value to tell whether it was assigned.
        /// </summary>
        public DateTime PublishTime
        {
            set { _publishtime = value; }
            get { return _publishtime; }
        }
        public string Img
        {
            set { _img = value; }
            get { return _img; }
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
        /// <summary>
        /// Content is kept exactly as given: the setter neither trims nor limits length, and it
        /// stores null as null.
        /// </summary>
        public string Content
        {
            set { _content = value; }
            get { return _content; }
        }
        public bool IsEnclos
        {
            set { _isenclos = value; }
            get { return _isenclos; }
        }
        #endregion Model
    }
}
