-- EvreTix 邮件管理数据表(可重复执行)
CREATE TABLE IF NOT EXISTS ZL_MailType (
    ID serial PRIMARY KEY,
    TypeName varchar(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS ZL_MailReceive (
    ID serial PRIMARY KEY,
    FromName varchar(255),
    ReEmail varchar(255),
    Type int,
    CreateTime timestamp
);

CREATE TABLE IF NOT EXISTS ZL_MailTemp (
    ID serial PRIMARY KEY,
    TempName varchar(255) NOT NULL,
    Content text
);

INSERT INTO ZL_MailTemp (TempName, Content)
SELECT '通用通知', '<p>{$Title/}</p><p>您好！这是来自本站的通知。</p><p>{$Webmaster/} ({$WebmasterEmail/})</p>'
WHERE NOT EXISTS (SELECT 1 FROM ZL_MailTemp);
