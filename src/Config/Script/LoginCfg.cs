/*
 * Login settings: the account server address, name and password length limits, the message shown
 * for each login or registration failure, a greeting on role creation, and paths to the login
 * music, question music and a click sound.
 */
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("登陆配置")]
    public class LoginCfg : ScriptCfgBase
    {
        [FieldLabel("登陆服务器地址")]
        public string AccountUrl;
        /// <summary>
        /// Each pair gives a lower and an upper length bound; NameLenFailed and PassWordLenFailed
        /// hold the messages shown when they are broken.
        /// </summary>
        [FieldLabel("名字长度下限")]
        public int NameLenMin;
        [FieldLabel("名字长度上限")]
        public int NameLenMax;
        [FieldLabel("密码长度下限")]
        public int PWLenMin;
        [FieldLabel("密码长度上限")]
        public int PWLenMax;
        [FieldLabel("登录失败")]
        public string LoginFailed;
        [FieldLabel("账号不存在")]
        public string AccountNotExists;
        [FieldLabel("密码错误")]
        public string PasswordError;
        /// <summary>
        /// InvalidTime holds the login timeout message, not a duration.
        /// </summary>
        [FieldLabel("登录超时")]
        public string InvalidTime;
        [FieldLabel("密码不一致")]
        public string ConfirmFailed;
        [FieldLabel("名称长度")]
        public string NameLenFailed;
        [FieldLabel("密码长度")]
        public string PassWordLenFailed;
        [FieldLabel("注册失败")]
        public string RegisterFailed;
        [FieldLabel("账号已经存在")]
        public string AccountAlreadExists;
        [FieldLabel("Token无效")]
        public string InvalidToken;
        [FieldLabel("重复登录")]
        public string LoginAgain;
        [FieldLabel("连接失败")]
        public string ConnectFailed;
        [FieldLabel("名字不能为空")]
        public string NameCannotEmpty;
        [FieldLabel("角色创建成功时的问候")]
        public string RoleCreatedMsg;
        /// <summary>
        /// Sound fields are strings tied to AudioClip by attribute, not clip references.
        /// </summary>
        [FieldLabel("开场音乐")]
        [FieldAssociate(typeof(AudioClip))]
        public string LoginMusic;
        [FieldLabel("问答时音乐")]
        [FieldAssociate(typeof(AudioClip))]
        public string QuestionMusic;
        [FieldLabel("闪烁时音效")]
        [FieldAssociate(typeof(AudioClip))]
        public string StartClickVoice;
    }
}
