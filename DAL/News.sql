-- 新闻模块的表与存储过程 (SQL Server)
create table Work_Topic (
    WorkId int identity(1,1) primary key,
    ChannelId int,
    WorkName nvarchar(200),
    KeyWord nvarchar(200),
    Note nvarchar(500),
    Writer nvarchar(50),
    UserId int,
    UserName nvarchar(50),
    UserIP nvarchar(50),
    ShowMan int,
    SHowManIP nvarchar(50),
    Ispublic int,
    IsHide bit,
    IsReply bit,
    PublishTime datetime2,
    Img nvarchar(200),
    Checker nvarchar(50),
    CheckIp nvarchar(50),
    CheckTime datetime2,
    Content ntext,
    IsEnclos bit
)
GO
create table Work_Reply (
    ReplyId int identity(1,1) primary key,
    WorkId int,
    Content ntext,
    UserName nvarchar(50),
    SendIp nvarchar(50),
    SendTime datetime2,
    IsPublic int,
    IsHide bit,
    bad int,
    good int,
    well int,
    Checker nvarchar(50),
    CheckIp nvarchar(50),
    CheckTime datetime2,
    IsEnclos bit
)
GO
create procedure WORK_Getnews
    @NewsId int
as
    select * from Work_Topic where WorkId = @NewsId;
GO
create procedure Work_deleteNews
    @WorkId int
as
    delete from Work_Reply where WorkId = @WorkId;
    delete from Work_Topic where WorkId = @WorkId;
GO
