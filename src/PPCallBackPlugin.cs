/*
 * Holds three enums of numeric codes with no behaviour: payment result codes, account page codes
 * and web view page codes. Each name is paired with a fixed integer value.
 */
using UnityEngine;

public class PPCallBackPlugin : MonoBehaviour {
	
	/// <summary>
	/// Succeed is 0 and every other member is a failure or special state, so testing a result
	/// against 0 separates success from everything else.
	/// </summary>
	public enum PPPayResultCode {
		PPPayResultCodeSucceed                      = 0,    // 充值成功
		PPPayResultCodeForbidden                    = 1,    // 禁止充值
		PPPayResultCodeUserNotExist                 = 2,    // 用户不存在
		PPPayResultCodeParamLost                    = 3,    // 参数丢失
		PPPayResultCodeNotSufficientFunds           = 4,    // 余额不足
		PPPayResultCodeGameDataNotExist             = 5,    // 游戏数据不存在
		PPPayResultCodeDeveloperNotExist            = 6,    // 开发商不存在
		PPPayResultCodeZoneNotExist                 = 7,    // 游戏分区不存在
		PPPayResultCodeSystemError                  = 8,    // 系统异常
		PPPayResultCodeFail                         = 9,    // 充值失败
		PPPayResultCodeCommunicationFail            = 10,   // 通讯失败
		PPPayResultCodeUntreatedBillNo              = 11,   // 存在未处理账单
		/// <summary>
		/// The value 88 breaks the 0 to 11 run. Don't use these codes as array indexes or assume
		/// they are contiguous.
		/// </summary>
		PPPayResultCodeUserOffLine                  = 88    // 登录超时，用户需要重新登录
	};
	
	public enum PPPageCode {
		PPLoginViewPageCode            = 1, // 账户登录
		PPRegisterViewPageCode         = 2, // 账户注册
		PPCenterViewPageCode           = 3, // 账户中心
		PPUpdatePwdViewPageCode        = 4, // 修改密码
		PPAlertSecurityViewPageCode    = 5  // 设置账户资料
	};

	public enum PPWebViewCode {
		PPWebViewCodeRecharge               = 1, // 充值
		PPWebViewCodeRechargeRecord         = 2, // 充值记录
		PPWebViewCodeExpendRecord           = 3, // 消费记录
		PPWebViewCodeHelp                   = 4, // 帮助
		PPWebViewCodeRechargeAndExchange    = 5, // 充值中心
		PPWebViewCodeUserInfoSecurity       = 6, // 账户安全中心
		/// <summary>
		/// Values 7 and 8 carry no description, unlike the rest of this enum.
		/// </summary>
		PPWebViewCodeBBS                    = 7,
		PPWebViewCodeForgetPassWord         = 8
	};
}
