/*
 * Declares the plain data types for exchanging values with a native or script host:
 * sequential-layout structs of ints and strings, enums for button options and launch stages, and
 * one-method callback interfaces for ad events. No logic runs here. Each struct's field order
 * fixes its marshalled layout, and each enum's numeric values are what cross the boundary as
 * integers, so reordering fields or members changes what the other side reads.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace GartaTixWASM
{
    #region Define types
    #region WXGameTick
    /// <summary>
    /// Sequential layout keeps fields in declared order, and CharSet.Ansi marshals any string
    /// fields as single-byte character pointers; the other structs below use the same attribute.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct CustomStyle {
      /// <summary>
      /// 格子距离父类的左内边距
      /// </summary>
      public int left;
      /// <summary>
      /// 格子距离父类的上内边距
      /// </summary>
      public int top;
    }
    /// <summary>
    /// Members take implicit values develop = 0, trial = 1, release = 2, so default(EnvVersion) is
    /// develop, not release.
    /// </summary>
    public enum EnvVersion {
      /// <summary>
      /// 传入develop参数，将会跳转开发版小游戏
      /// </summary>
      develop,
      /// <summary>
      /// 传入trial参数，将会跳转体验版小游戏
      /// </summary>
      trial,
      /// <summary>
      /// 传入release参数，或者缺省该参数，将会跳转线上发布版
      /// </summary>
      release
    }
    /// <summary>
    /// 按钮的类型
    /// </summary>
    public enum GameClubButtonType {
      /// <summary>
      /// Implicit values give text = 0 and image = 1; a default-initialized value is therefore
      /// text.
      /// </summary>
      text,
      image
    };

    /// <summary>
    /// 按钮的图标
    /// </summary>
    public enum GameClubButtonIcon {
      /// <summary>
      /// 绿色背景
      /// </summary>
      green,
      /// <summary>
      /// 白色背景
      /// </summary>
      white,
      /// <summary>
      /// 深色背景
      /// </summary>
      dark,
      /// <summary>
      /// 浅色背景
      /// </summary>
      light
    };
    /// <summary>
    /// 按钮中文字的水平对齐方式
    /// </summary>
    public enum GameClubButtonTextAlign {
      /// <summary>
      /// Values are left = 0, center = 1, right = 2; GameClubButtonStyle.textAlign stores this
      /// enum, so an unset style aligns left.
      /// </summary>
      left,
      center,
      right
    };
    /// <summary>
    /// 客户端启动阶段
    /// </summary>
    public enum LaunchEventType {
      /// <summary>
      /// Values are explicit and 4 is skipped, so readAssets is 5; a member inserted after
      /// loadAssets without a value would silently take 4.
      /// </summary>
      launchPlugin = 0,
      loadWasm = 1,
      compileWasm = 2,
      loadAssets = 3,
      readAssets = 5,
      prepareGame = 6
    };
    #endregion
    #region WXAd
    /// <summary>
    /// Each interface declares a single callback, so a class implements only the ad events it needs
    /// to react to.
    /// </summary>
    public interface IWXADCloseable {
      void OnCloseCallback();
    }
    public interface IWXADHideable {
      void OnHideCallback();
    }
    public interface IWXAdResizable {
      void OnResizeCallback(WXADResizeResponse res);
    }
    public interface IWXAdVideoCloseable {
      void OnCloseCallback(WXRewardedVideoAdOnCloseResponse res);
    }
    #endregion
    #region WXNetwork
    /// <summary>
    /// 缓存回收结果
    /// </summary>
    public enum ReleaseResult {
      /// <summary>
      /// 不需要回收
      /// </summary>
      noNeedRelease = 1,
      /// <summary>
      /// 超过最大条目数
      /// </summary>
      exceedMax,
      /// <summary>
      /// 回收成功
      /// </summary>
      releaseSuccess
    };
    #endregion
    #region WXUser
    #region WXUserInfo 微信用户信息
    /// <summary>
    /// 微信用户信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WXUserInfo {
      ///<summary>用户昵称</summary>
      public string nickName;
    ///<summary>用户头像图片 URL</summary>
    public string avatarUrl;
    ///<summary>用户国家</summary>
    public string country;
    ///<summary>用户省份</summary>
    public string province;
    ///<summary>用户城市</summary>
    public string city;
    ///<summary>显示 country，province，city 所用的语言</summary>
    public string language;
    ///<summary>用户性别</summary>
    public int gender;

    }
    #endregion
    #endregion
    #region WXSubcontextManager 通用定义
    /// <summary>WXSafeArea 小游戏安全区域，单位像素。<br />保存了开放数据域可用区域信息</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WXSafeArea {
      /// <summary>left 安全区域左边界坐标。</summary>
      public int left;
      /// <summary>right 安全区域右坐标，（坐标原点为左上角）。</summary>
      public int right;
      /// <summary>top 安全区域上边界坐标。</summary>
      public int top;
      /// <summary>bottom 安全区域下边界坐标，（坐标原点为左上角）。</summary>
      public int bottom;
      /// <summary>width 安全区域的宽度，单位逻辑像素。</summary>
      public int width;
      /// <summary>height 安全区域的高度，单位逻辑像素。</summary>
      public int height;
    }
    #endregion

    /// <summary>
    /// Both fields are strings and are null in a default-constructed value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ReferrerInfo
    {
      public string appid;
      public string extraDataRaw;
    };
    /// <summary>
    /// Same two-string shape as WXAccountInfoMiniProgram, but the types are distinct and not
    /// interchangeable.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WXAccountInfoPlugin
    {
      //返回插件appId
      public string appId;
      //返回插件当前版本号
      public string version;
    }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WXAccountInfoMiniProgram
    {
      //miniProgram.appId
      public string appId;
      //miniProgram.envVersion
      public string envVersion;
    }

    /// <summary>
    /// Four ints in order left, top, width, height, so the marshalled struct is 16 bytes with no
    /// padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct Style {
      public int left;
      public int top;
      public int width;
      public int height;
    }
    /// <summary>
    /// Mixes ints, Ansi string pointers and an enum, which marshals as its int underlying type; the
    /// field sequence here is the layout the receiving side must match.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct GameClubButtonStyle {
      public int left;
      public int top;
      public int width;
      public int height;
      public string backgroundColor;
      public string borderColor;
      public int borderWidth;
      public int borderRadius;
      public string color;
      /// <summary>
      /// Defaults to left (0) when the struct is not explicitly filled in.
      /// </summary>
      public GameClubButtonTextAlign textAlign;
      public int fontSize;
      public int lineHeight;
    };
    #endregion
}
