/*
 * Init prepares a sub-window according to type_. It first resets the jingle and frame counters and
 * sets the two soft-key labels from configData_. It then fills menus, index lists or computed
 * values for that type from the game data in apdat_. Results go into the form's shared fields
 * (list1_, list2_, list3_, qlist1_, ary1_, ary2_, value1_, value2_, select_, page_), which other
 * members read later. Several branches rely on fields set before the call, such as chara_,
 * mapchip_, chipModel_, item_, invest_, guideBook_, page_ and value1_. The TYPE_USE_FACILITY
 * branch also changes game state, so each call applies the item once more.
 */
using System;
using java.util;

using bririlin.unity;
using bririlin.unity.ui;

using game;
using main;
using data;

namespace form
{
	
	public partial class SubForm:MyFormBase
	{
		/// <summary>
		/// The method returns true on every path, so callers get all of its results through the
		/// fields it sets.
		/// </summary>
		override public bool Init()
		{
			base.Init();
			jingle_ = - 1;
			frame_ = 0;
			// v is a scratch vector shared by the branches. Some branches append to this empty
			// instance, and others replace it with a new Vector first.
			Vector v = new Vector();
			// Row type_ of configData_ holds the left and right soft-key label indices into
			// AppData.softLabels_.
			int l = configData_[type_][0];
			int r = configData_[type_][1];
			// In trial builds, menu forms take the SOFT_SITE label for the left key instead of the
			// configured one.
			if (bririlin.common.cfg.Config.TRIAL_VERSION && IsMenu())
			{
				l = AppData.SOFT_SITE;
			}
			String strL = AppData.softLabels_[l];
			String strR = AppData.softLabels_[r];
			if (type_ == TYPE_DIALOG && value1_ == 1)
			{
				strL = ".";
			}
			SetSoftLabel(strL, strR, null, null);
			if (type_ == TYPE_MAIN_MENU)
			{
				// menus_ is cleared so the main menu is built from an empty list. The purchase and
				// invest entries are added only when their bits are set in the saved flag word.
				menus_ = null;
				AddMenu(MENU_BUILD, MENUSTATE_ENABLE);
				AddMenu(MENU_CUSTOMER, MENUSTATE_ENABLE);
				if (bririlin.unity.util.BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_MERCHANT))
				{
					AddMenu(MENU_PURCHASE, MENUSTATE_ENABLE);
				}
				if (bririlin.unity.util.BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_INVEST))
				{
					AddMenu(MENU_INVEST, MENUSTATE_ENABLE);
				}
				AddMenu(MENU_INFO, MENUSTATE_ENABLE);
				AddMenu(MENU_SYSTEM, MENUSTATE_ENABLE);
			}
			else if (type_ == TYPE_SYSTEM_MENU)
			{
				AddMenu(MENU_SAVE, MENUSTATE_ENABLE);
				AddMenu(MENU_CONFIG, MENUSTATE_ENABLE);
				AddMenu(MENU_TUTORIAL, MENUSTATE_ENABLE);
				AddMenu(MENU_RANKING, MENUSTATE_ENABLE);
				AddMenu(MENU_TITLE, MENUSTATE_ENABLE);
			}
			else if (type_ == TYPE_INFO_MENU)
			{
				AddMenu(MENU_FACILITY_LIST, MENUSTATE_ENABLE);
				AddMenu(MENU_HOTEL_INFO, MENUSTATE_ENABLE);
				AddMenu(MENU_DICTIONARY, MENUSTATE_ENABLE);
				if (bririlin.unity.util.BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_GUIDEBOOK))
				{
					AddMenu(MENU_GUIDEBOOK, MENUSTATE_ENABLE);
				}
			}
			else if (type_ == TYPE_MANUAL)
			{
				// The manual text comes from apdat_.manualTexts_[page_], so page_ must be a valid
				// index before Init. Flush is called after the layout options and the text are
				// set.
				textLay_ = new bririlin.unity.ui.TextLayout();
				if (Jp())
				{
					textLay_.SetSize(146, 124);
					textLay_.SetLineSpace(6);
				}
				else
				{
					textLay_.SetSize(186, 124);
					textLay_.SetLineSpace(8);
					textLay_.SetFontSize(10);
				}
				textLay_.SetTextCheckSize(- 1);
				textLay_.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				textLay_.SetText(apdat_.manualTexts_[page_]);
				textLay_.Flush();
			}
			else if (type_ == TYPE_SAVE)
			{
				InitDialog("ゲームセーブ中", String.Empty);
			}
			else if (type_ == TYPE_NEWS)
			{
			}
			else if (type_ == TYPE_CLEARPOINT)
			{
				// points holds raw counts per category, edPoints_ the scaled scores and edItems_
				// the display strings. All three have POINT_END slots, and new long arrays start
				// at zero, which the totals below rely on.
				long[] points = new long[POINT_END];
				edItems_ = new String[POINT_END];
				edPoints_ = new long[POINT_END];
				edEffectPoints_ = new long[POINT_END];
				points[POINT_MONEY] = apdat_.save_.lngs[AppData.SAVEL_MONEY];
				for (int i = 0; i < apdat_.combinationData_.Length; i++)
				{
					if (apdat_.combinationData_[i].state_ == CombinationData.STATE_FINDED)
					{
						points[POINT_COMBINATION] ++;
					}
				}
				for (int i = 0; i < apdat_.investData_.Length; i++)
				{
					if (apdat_.investData_[i].state_ == InvestData.STATE_COMPLETE)
					{
						points[POINT_INVESTS] ++;
					}
				}
				// A character type counts only if it has been found and passes
				// CheckNormalCustomer.
				for (int i = 0; i < apdat_.characters_.Length; i++)
				{
					Character chara = apdat_.characters_[i];
					if (chara.state_ == Character.STATE_UNFINDED || ! chara.CheckNormalCustomer())
					{
						continue;
					}
					points[POINT_CUSTOMERTYPE] ++;
				}
				points[POINT_CUSTOMERS] = apdat_.save_.ints[AppData.SAVEI_TOTAL_LODGING_CUSTOMERS];
				points[POINT_POPULARITY] = apdat_.GetHotelPopularity();
				for (int i = 0; i < apdat_.guideBookData_.Length; i++)
				{
					if (apdat_.guideBookData_[i].acquiredTrophy_)
					{
						points[POINT_TROPHY] ++;
					}
				}
				points[POINT_SPRING] = apdat_.save_.ints[AppData.SAVEI_BEST_EFFICACY];
				points[POINT_MOOD] = apdat_.save_.ints[AppData.SAVEI_BEST_MOOD];
				// Each score is the raw value times its POINT_MUL entry. The money score is then
				// divided by 500 with integer division, so a multiplier of 1 and 1,200 money gives
				// 2. The total slots are still 0 here and are filled below.
				for (int i = 0; i < points.Length; i++)
				{
					edPoints_[i] = points[i] * POINT_MUL[i];
				}
				edPoints_[POINT_MONEY] /= 500;
				// TOTAL1 sums rows 0 to 4; TOTAL2 sums TOTAL1 (row 5) and rows 6 to 9.
				for (int i = 0; i < POINT_PAGE[0] - 1; i++)
				{
					// The totals are summed into points as well as edPoints_, so the display
					// strings show the totals as plain numbers.
					points[POINT_TOTAL1] += edPoints_[i];
				}
				edPoints_[POINT_TOTAL1] = points[POINT_TOTAL1];
				for (int i = POINT_PAGE[0] - 1; i < POINT_PAGE[1] - 1; i++)
				{
					points[POINT_TOTAL2] += edPoints_[i];
				}
				edPoints_[POINT_TOTAL2] = points[POINT_TOTAL2];
				
				// The <0> placeholder is replaced with the raw value from points, not the scaled
				// score. Money is formatted with YEN and every other row is comma-separated.
				for (int i = 0; i < edPoints_.Length; i++)
				{
					if (i == POINT_MONEY)
					{
						edItems_[i] = bririlin.unity.util.StringUtil.Replace(LT(POINT_STR[i]), "<0>", YEN("円", points[i]));
					}
					else
					{
						edItems_[i] = bririlin.unity.util.StringUtil.Replace(LT(POINT_STR[i]), "<0>", AppData.CommaSeparate(points[i]));
					}
				}
			}
			else if (type_ == TYPE_EVENT)
			{
				// resEvents_ gets one slot per event kind, and SetEvent(0) starts the first entry
				// of the event sequence.
				resEvents_ = new bririlin.unity.ui.ResourceManager[EVENT_END];
				SetEvent(0);
			}
			else if (type_ == TYPE_SAVE_MENU)
			{
				AddMenu(MENU_CONTINUE, MENUSTATE_ENABLE);
				AddMenu(MENU_NEWGAME, MENUSTATE_ENABLE);
				AddMenu(MENU_DELETE, MENUSTATE_ENABLE);
			}
			
			if (type_ == TYPE_BUILD)
			{
				// Found chip models with at least one build ground are grouped by category, and
				// any negative category is clamped into category 0.
				Vector[] categorys = new Vector[BCATEGORY_END];
				for (int i = 0; i < categorys.Length; i++)
				{
					categorys[i] = new Vector();
				}
				for (int i = 0; i < apdat_.chipModels_.Length; i++)
				{
					if (apdat_.chipModels_[i] == null || apdat_.chipModels_[i].state_ != ChipModel.STATE_FINDED)
					{
						continue;
					}
					ChipModel model = apdat_.chipModels_[i];
					if (model.buildGrounds_.Length == 0)
					{
						continue;
					}
					int j = AppData.ClampMin(model.category_, 0);
					categorys[j].AddElement(new java.lang.JInteger(i));
				}
				for (int j = 0; j < categorys.Length; j++)
				{
					v = categorys[j];
					// This is a bubble sort by ascending sort_. It swaps only on a strict
					// greater-than, so models with equal sort_ keep their index order.
					for (int i = 0; i < v.Size() - 1; i++)
					{
						for (int m = v.Size() - 1; m > i; m--)
						{
							if (apdat_.chipModels_[((java.lang.JInteger) v.ElementAt(m - 1)).IntValue()].sort_ > apdat_.chipModels_[((java.lang.JInteger) v.ElementAt(m)).IntValue()].sort_)
							{
								Object obj = v.ElementAt(m);
								v.SetElementAt(v.ElementAt(m - 1), m);
								v.SetElementAt(obj, m - 1);
							}
						}
					}
				}
				
				// Each entry of buildList_ is {owned count, model index}. Category 0 gets one
				// extra leading slot, which is filled by the two lines after this loop.
				buildList_ = new int[BCATEGORY_END][][];
				for (int j = 0; j < categorys.Length; j++)
				{
					int offset = 0;
					if (j == 0)
					{
						offset = 1;
					}
					buildList_[j] = new int[categorys[j].Size() + offset][];
					for (int i = 0; i < categorys[j].Size(); i++)
					{
						int ch = ((java.lang.JInteger) categorys[j].ElementAt(i)).IntValue();
						buildList_[j][i + offset] = new int[]{apdat_.haveChipModels_[ch], ch};
					}
				}
				// The first category-0 model moves to slot 0 and slot 1 becomes the one-element
				// marker {-1}. For sorted models A and B, [empty, A, B] becomes [A, {-1}, B], so a
				// length-1 entry is a marker.
				buildList_[0][0] = buildList_[0][1];
				buildList_[0][1] = new int[]{- 1};
				buildCategory_ = BCATEGORY_ENVIRONMENT;
				// The build explanation event runs only the first time, and the default tab is the
				// environment category.
				if (! apdat_.CheckAlreadyEvent(AppData.EVENT_EXPL_BUILD))
				{
					apdat_.ExecEvent(AppData.EVENT_EXPL_BUILD, null, null);
				}
			}
			else if (type_ == TYPE_BUILD_INFO)
			{
				if (mapchip_ != null)
				{
					// When the map chip has a struct building, that building's model replaces the
					// chip's own model. When mapchip_ is null, chipModel_ must already be set by
					// the caller.
					chipModel_ = mapchip_.GetModel();
					if (mapchip_.GetStructBuilding() != null)
					{
						chipModel_ = mapchip_.GetStructBuilding().GetModel(true);
					}
				}
				buildFrame_ = chipModel_.frame_ * 100;
				workerFrame_ = 0;
				Building building = null;
				if (mapchip_ != null)
				{
					building = mapchip_.GetBuilding(true);
				}
				// For a visitable building, ary1_ holds up to the last twelve months, newest
				// first. Each month contributes a header int[]{month} followed by its records, and
				// months without records are skipped entirely.
				if (building != null && chipModel_.Check(ChipModel.FLAG_VISIT))
				{
					SetSoftLabel(AppData.softLabels_[AppData.SOFT_KAIMEI], AppData.softLabels_[configData_[type_][1]], null, null);
					ary1_ = new Vector();
					int nowMonth = apdat_.save_.ints[AppData.SAVEI_MONTH];
					for (int i = 0; i < 12; i++)
					{
						// Adding 12 keeps the index non-negative: with nowMonth 2 the order is 2,
						// 1, 0, 11, 10 and so on down to 3.
						int idx = (nowMonth - i + 12) % 12;
						if (building.visitorRecord_[idx].Size() == 0)
						{
							continue;
						}
						ary1_.AddElement(new int[]{idx});
						for (int j = 0; j < building.visitorRecord_[idx].Size(); j++)
						{
							ary1_.AddElement(building.visitorRecord_[idx].ElementAt(j));
						}
					}
				}
				if (chipModel_.type_ == ChipModel.TYPE_BATH)
				{
					// list2_ maps seven display slots to efficacy indices and uses -1 past the end
					// of the table. With five efficacies it becomes {0,1,2,3,4,-1,-1}.
					list2_ = new int[7];
					int idx = 0;
					for (int i = 0; i < list2_.Length; i++)
					{
						if (idx < apdat_.efficacyData_.Length)
						{
							list2_[i] = idx;
						}
						else
						{
							list2_[i] = - 1;
						}
						idx++;
					}
				}
				// ary2_ is a list of pages of combination indices, and its first page is an empty
				// array.
				ary2_ = new Vector();
				ary2_.AddElement(new int[0]);
				if (building != null && building.Check(ChipModel.FLAG_VISIT) && building.Check(ChipModel.FLAG_BUILD_ENABLE))
				{
					Vector cv = new Vector();
					int num = 0;
					// Active combinations are packed so each page's aroundFacility_ lengths sum to
					// at most SHOW_COMBINATION_H. If that limit is 6 and the lengths are 3, 2 and
					// 4, the pages are [a, b] and [c]. A combination longer than the limit first
					// flushes the page in progress, even an empty one.
					for (int i = 0; i < building.combinations_.Length; i++)
					{
						if (building.combinations_[i] <= 0)
						{
							continue;
						}
						CombinationData combi = apdat_.combinationData_[i];
						if (num + combi.aroundFacility_.Length > SHOW_COMBINATION_H)
						{
							ary2_.AddElement(apdat_.IntegerVectorToIntAry(cv));
							cv.RemoveAllElements();
							num = 0;
						}
						cv.AddElement(new java.lang.JInteger(i));
						num += combi.aroundFacility_.Length;
					}
					// The last page is kept when it has entries, or when no combination page was
					// added, so this path always leaves at least two pages.
					if (cv.Size() > 0 || ary2_.Size() == 1)
					{
						ary2_.AddElement(apdat_.IntegerVectorToIntAry(cv));
					}
				}
				// Without a map chip there is no RECORD page, and bath models get the extra
				// EFFICACY page.
				if (mapchip_ == null)
				{
					if (chipModel_.type_ == ChipModel.TYPE_BATH)
					{
						buildInfoPages_ = new int[]{BUILDINFOPAGE_DEFAULT, BUILDINFOPAGE_EFFICACY, BUILDINFOPAGE_AFFINITY, BUILDINFOPAGE_ITEM};
					}
					else
					{
						buildInfoPages_ = new int[]{BUILDINFOPAGE_DEFAULT, BUILDINFOPAGE_AFFINITY, BUILDINFOPAGE_ITEM};
					}
				}
				else if (chipModel_.type_ == ChipModel.TYPE_BATH)
				{
					buildInfoPages_ = new int[]{BUILDINFOPAGE_DEFAULT, BUILDINFOPAGE_EFFICACY, BUILDINFOPAGE_AFFINITY, BUILDINFOPAGE_RECORD, BUILDINFOPAGE_ITEM};
				}
				else
				{
					buildInfoPages_ = new int[]{BUILDINFOPAGE_DEFAULT, BUILDINFOPAGE_AFFINITY, BUILDINFOPAGE_RECORD, BUILDINFOPAGE_ITEM};
				}
			}
			else if (type_ == TYPE_NEW_BUILD || type_ == TYPE_NEW_CUSTOMER || type_ == TYPE_NEW_EFFICACY)
			{
				resEvents_ = new bririlin.unity.ui.ResourceManager[EVENT_END];
				eventIds_ = new int[]{EVENT_SPECIAL};
				SetEvent(0);
			}
			else if (type_ == TYPE_CUSTOMER_LIST)
			{
				// The explanation for choosing a target customer is shown only the first time.
				if (! apdat_.CheckAlreadyEvent(AppData.EVENT_EXPL_TARGET_CUSTOMER))
				{
					apdat_.ExecEvent(AppData.EVENT_EXPL_TARGET_CUSTOMER, null, null);
				}
			}
			else if (type_ == TYPE_CUSTOMER)
			{
			}
			else if (type_ == TYPE_CUSTOMER_TARGET)
			{
				for (int i = 0; i < apdat_.characters_.Length; i++)
				{
					Character chara = apdat_.characters_[i];
					// Only found characters that pass CheckNormalCustomer are listed.
					if (! chara.CheckNormalCustomer() || chara.state_ != Character.STATE_FINDED)
					{
						continue;
					}
					v.AddElement(new java.lang.JInteger(i));
				}
				if (chara_ != null)
				{
					// The -1 entry is inserted only when a character is already chosen.
					v.InsertElementAt(new java.lang.JInteger(- 1), 0);
				}
				list1_ = apdat_.IntegerVectorToIntAry(v);
				list2_ = new int[list1_.Length];
				// The sort starts after the -1 entry, so it keeps slot 0; the characters go by
				// money_ ascending.
				for (int i = chara_ != null ? 1 : 0; i < list1_.Length - 1; i++)
				{
					for (int j = list1_.Length - 1; j > i; j--)
					{
						if (apdat_.characters_[list1_[j - 1]].money_ > apdat_.characters_[list1_[j]].money_)
						{
							int chara_idx = list1_[j];
							list1_[j] = list1_[j - 1];
							list1_[j - 1] = chara_idx;
						}
					}
				}
				// The search starts at 1 so the -1 slot is never used as an index. If chara_ is
				// not found, select_ keeps its earlier value.
				for (int i = 1; i < list1_.Length; i++)
				{
					if (System.Object.ReferenceEquals(apdat_.characters_[list1_[i]], chara_))
					{
						select_ = i;
						break;
					}
				}
				// The scroll range covers every entry, including the -1 slot, with
				// SHOW_CUSTOMER_TARGET_H rows visible.
				ScrollUpdate(list1_.Length, SHOW_CUSTOMER_TARGET_H);
			}
			else if (type_ == TYPE_PURCHASE)
			{
				ary1_ = new Vector();
				for (int i = 0; i < apdat_.itemData_.Length; i++)
				{
					ItemData item = apdat_.itemData_[i];
					// Only found items in the sale category with a nonzero saleNum_ are offered.
					// list2_ gets one zeroed slot per item in the whole table.
					if (item == null || ! item.CheckCategory(CategoryData.FLAG_SALE) || item.state_ != ItemData.STATE_FINDED)
					{
						continue;
					}
					if (item.saleNum_ == 0)
					{
						continue;
					}
					ary1_.AddElement(new java.lang.JInteger(i));
				}
				list2_ = new int[apdat_.itemData_.Length];
				if (! apdat_.CheckAlreadyEvent(AppData.EVENT_MERCHANT_IN))
				{
					apdat_.ExecEvent(AppData.EVENT_MERCHANT_IN, null, null);
				}
			}
			else if (type_ == TYPE_INVEST_LIST)
			{
				// Three passes list executing, then developing, then found investments, keeping
				// index order within each state.
				for (int i = 0; i < apdat_.investData_.Length; i++)
				{
					InvestData invest = apdat_.investData_[i];
					if (invest.state_ == InvestData.STATE_EXECUTE)
					{
						v.AddElement(new java.lang.JInteger(i));
					}
				}
				for (int i = 0; i < apdat_.investData_.Length; i++)
				{
					InvestData invest = apdat_.investData_[i];
					if (invest.state_ == InvestData.STATE_DEVELOP)
					{
						v.AddElement(new java.lang.JInteger(i));
					}
				}
				for (int i = 0; i < apdat_.investData_.Length; i++)
				{
					InvestData invest = apdat_.investData_[i];
					if (invest.state_ == InvestData.STATE_FINDED)
					{
						v.AddElement(new java.lang.JInteger(i));
					}
				}
				list1_ = apdat_.IntegerVectorToIntAry(v);
				list2_ = new int[apdat_.investData_.Length];
			}
			else if (type_ == TYPE_GUIDE_BOOK)
			{
				// TYPE_PRIZE later reads qlist1_[0][1] as the prize money, so the published result
				// must be in qlist1_ by then.
				qlist1_ = guideBook_.Publish();
			}
			else if (type_ == TYPE_USE_FACILITY)
			{
				Building building = mapchip_.GetBuilding(true);
				int itemIdx = item_.SearchFacility(chipModel_.id_);
				Vector necessaryAr = new Vector();
				Vector efficacy = new Vector();
				int mood = 0;
				list1_ = new int[2];
				if (itemIdx != - 1)
				{
					// Each effect row is {kind, param}. Kind -1 is earnings, -2 satisfaction,
					// below 1000 a zone affinity, below 2000 efficacy kind%1000, and below 3000
					// mood.
					for (int i = 0; i < item_.useEffect_[itemIdx].Length; i++)
					{
						int[] effects = item_.useEffect_[itemIdx][i];
						int param = effects[1];
						// Affinity, efficacy and mood effects apply only while this model has
						// never used this item. Earnings and satisfaction apply on every use.
						if (effects[0] >= 0 && chipModel_.itemUseNum_[item_.id_] > 0)
						{
							continue;
						}
						if (! item_.Check(ItemData.FLAG_INFINITY))
						{
							// Unless the item has FLAG_INFINITY, each earlier use cuts the value
							// to 75 percent. A param of 1000 with two earlier uses gives 750 and
							// then 562, and the earnings rounding below makes it 560.
							for (int k = 0; k < chipModel_.itemUseNum_[item_.id_]; k++)
							{
								param = param * 75 / 100;
							}
						}
						if (effects[0] == - 1)
						{
							param = param / 10 * 10;
						}
						if (effects[0] == - 1)
						{
							list1_[0] = param;
						}
						else if (effects[0] == - 2)
						{
							list1_[1] = param;
						}
						else
						{
							int kind = effects[0];
							if (kind < 1000)
							{
								// The gain is capped so the affinity stays within AFFINITY_MAX,
								// and a zero gain is skipped.
								param = AppData.ClampMax(param, ChipModel.AFFINITY_MAX - chipModel_.customerZoneAffinity_[kind]);
								if (param == 0)
								{
									continue;
								}
								int nextAffinity = chipModel_.customerZoneAffinity_[kind] + param;
								// A gain that stays inside the current AFFINITY_UNIT band is
								// applied at once. One that crosses into the next band is only
								// recorded in necessaryAr as {zone, gain}. With a unit of 100 and
								// a current value of 180, +15 is applied but +30 is recorded.
								if (chipModel_.customerZoneAffinity_[kind] / ChipModel.AFFINITY_UNIT == nextAffinity / ChipModel.AFFINITY_UNIT)
								{
									chipModel_.customerZoneAffinity_[kind] = nextAffinity;
								}
								else
								{
									necessaryAr.AddElement(new int[]{kind % 1000, param});
								}
							}
							else if (kind < 2000)
							{
								param = AppData.ClampMax(param, EfficacyData.RANK_MAX - chipModel_.efficacies_[kind % 1000]);
								// A zero efficacy gain is still listed while that efficacy is
								// undiscovered.
								if (param == 0 && apdat_.efficacyData_[kind % 1000].state_ != EfficacyData.STATE_UNFINDED)
								{
									continue;
								}
								efficacy.AddElement(new int[]{kind % 1000, param});
							}
							else if (kind < 3000)
							{
								mood = param;
							}
						}
					}
				}
				if (list1_[0] > 0)
				{
					int earnings = chipModel_.earnings_ + chipModel_.bonusEarnings_;
					int earningsMax = chipModel_.earningsMax_;
					int accessEarnings = list1_[0];
					// Earnings up to earningsMax count fully and the overflow counts at one fifth.
					// With 900 earnings, a cap of 1000 and a gain of 300, the result is 100 +
					// 200/5 = 140.
					if (earnings + accessEarnings > earningsMax)
					{
						int base_expEarnings = AppData.ClampMin(earningsMax - earnings, 0);
						base_expEarnings += (accessEarnings - base_expEarnings) / 5;
						list1_[0] = base_expEarnings;
						accessEarnings -= base_expEarnings;
					}
				}
				// Each gain is capped at the model's current total, so 100 earnings with a gain of
				// 140 gives 100.
				list1_[0] = AppData.ClampMax(list1_[0], chipModel_.earnings_ + chipModel_.bonusEarnings_);
				list1_[1] = AppData.ClampMax(list1_[1], chipModel_.satisfaction_ + chipModel_.bonusSatisfaction_);
				
				// 使用前後チップ価値差を算出
				list3_ = new int[4];
				// The values are read through the building before and after the gains are added to
				// the model's bonuses. list1_ then becomes the actual difference the building
				// reports.
				list3_[0] = chipModel_.earnings_ + building.GetBonusEarnings();
				list3_[1] = chipModel_.satisfaction_ + building.GetBonusSatisfaction();
				chipModel_.bonusEarnings_ += list1_[0];
				chipModel_.bonusSatisfaction_ += list1_[1];
				list3_[2] = chipModel_.earnings_ + building.GetBonusEarnings();
				list3_[3] = chipModel_.satisfaction_ + building.GetBonusSatisfaction();
				list1_[0] = list3_[2] - list3_[0];
				list1_[1] = list3_[3] - list3_[1];
				// ary1_ holds pairs of a page id and its int[][] rows, in the order efficacy,
				// affinity, mood, and only for non-empty groups.
				ary1_ = new Vector();
				if (efficacy.Size() > 0)
				{
					int[][] efs = new int[efficacy.Size()][];
					for (int i = 0; i < efs.Length; i++)
					{
						efs[i] = (int[]) efficacy.ElementAt(i);
					}
					ary1_.AddElement(new java.lang.JInteger(BUILDINFOPAGE_EFFICACY));
					ary1_.AddElement(efs);
				}
				if (necessaryAr.Size() > 0)
				{
					int[][] necs = new int[necessaryAr.Size()][];
					for (int i = 0; i < necs.Length; i++)
					{
						necs[i] = (int[]) necessaryAr.ElementAt(i);
					}
					ary1_.AddElement(new java.lang.JInteger(BUILDINFOPAGE_AFFINITY));
					ary1_.AddElement(necs);
				}
				if (mood > 0)
				{
					ary1_.AddElement(new java.lang.JInteger(BUILDINFOPAGE_MOOD));
					ary1_.AddElement(new int[][]{new int[]{0, mood}});
				}
				// The per-model use count stops at 99, and it feeds the 75 percent reduction on
				// later uses.
				chipModel_.itemUseNum_[item_.id_] = (System.SByte) AppData.ClampMax(chipModel_.itemUseNum_[item_.id_] + 1, 99);
				item_.useNum_ ++;
				// This is the same seven-slot efficacy table as the build info page.
				list2_ = new int[7];
				int idx = 0;
				for (int i = 0; i < list2_.Length; i++)
				{
					if (idx < apdat_.efficacyData_.Length)
					{
						list2_[i] = idx;
					}
					else
					{
						list2_[i] = - 1;
					}
					idx++;
				}
			}
			else if (type_ == TYPE_COME_INVITE_CUSTOMER)
			{
				resEvents_ = new bririlin.unity.ui.ResourceManager[EVENT_END];
				// This form plays the EVENT_REPORT_START sequence.
				eventIds_ = new int[]{EVENT_REPORT_START};
				SetEvent(0);
			}
			else if (type_ == TYPE_INVEST_INFO)
			{
				v = new Vector();
				for (int i = 0; i < apdat_.investData_.Length; i++)
				{
					if (apdat_.investData_[i].state_ != InvestData.STATE_FINDED)
					{
						continue;
					}
					// page_ takes the item's position just before it is appended, so it matches
					// its index in list1_. If invest_ is not a found investment, page_ is
					// unchanged.
					if (System.Object.ReferenceEquals(invest_, apdat_.investData_[i]))
					{
						page_ = v.Size();
					}
					v.AddElement(new java.lang.JInteger(i));
				}
				list1_ = apdat_.IntegerVectorToIntAry(v);
			}
			else if (type_ == TYPE_UPKEEP)
			{
				int[] counts = new int[apdat_.chipModels_.Length];
				for (int i = 0; i < apdat_.chipModels_.Length; i++)
				{
					// Only models that are placed on the map and have nonzero upkeep are counted.
					if (apdat_.chipModels_[i] == null || apdat_.map_.modelTable_[i].Size() == 0 || apdat_.chipModels_[i].upkeep_ == 0)
					{
						continue;
					}
					counts[i] += apdat_.map_.modelTable_[i].Size();
				}
				ary1_ = new Vector();
				for (int i = 0; i < counts.Length; i++)
				{
					if (counts[i] == 0)
					{
						continue;
					}
					// value1_ and value2_ are added to, not reset here, and end up holding the
					// count and the total upkeep. A model with upkeep 50 placed three times adds
					// the row {i, 3, 150}.
					value1_ += counts[i];
					value2_ += apdat_.chipModels_[i].upkeep_ * counts[i];
					ary1_.AddElement(new int[]{i, counts[i], apdat_.chipModels_[i].upkeep_ * counts[i]});
				}
				// The rows are bubble-sorted by the model's sort_ in ascending order.
				for (int i = 0; i < ary1_.Size() - 1; i++)
				{
					for (int j = ary1_.Size() - 1; j > i; j--)
					{
						int[] upkeep1 = (int[]) ary1_.ElementAt(j - 1);
						int[] upkeep2 = (int[]) ary1_.ElementAt(j);
						if (apdat_.chipModels_[upkeep1[0]].sort_ > apdat_.chipModels_[upkeep2[0]].sort_)
						{
							ary1_.SetElementAt(upkeep2, j - 1);
							ary1_.SetElementAt(upkeep1, j);
						}
					}
				}
			}
			else if (type_ == TYPE_PRIZE)
			{
				resEvents_ = new bririlin.unity.ui.ResourceManager[EVENT_END];
				ary1_ = new Vector();
				String str = LT("<co=0066cc><0></co>で\n<co=0066cc>1位</co>を獲得しました!!", guideBook_.name_);
				// Every guide book except the CHOUNAI one gets an extra prefix on the first line.
				if (guideBook_.id_ != GuideBookData.ID_CHOUNAI)
				{
					str = LT("ついに、") + str;
				}
				ary1_.AddElement(str);
				ary1_.AddElement(LT("すばらしいトロフィーと<br>賞金 <co=0066cc><0></co>そして副賞が<br>贈呈されます!!", YEN("円", qlist1_[0][1])));
				eventIds_ = new int[]{EVENT_PRIZE};
				
				// The current jingle is dropped and the volume is set to 0 before the prize event
				// starts.
				main.Main.jingle_ = null;
				bririlin.unity.ui.SoundPlayer.GetInstance().SetVolume(0, 0);
				SetEvent(0);
			}
			else if (type_ == TYPE_FACILITY_GROUP_LIST)
			{
				v = new Vector();
				for (int i = 0; i < apdat_.chipModels_.Length; i++)
				{
					ChipModel chipModel = apdat_.chipModels_[i];
					if (chipModel == null || ! chipModel.Check(ChipModel.FLAG_VISIT) || ! chipModel.Check(ChipModel.FLAG_BUILD_ENABLE) || apdat_.map_.modelTable_[i].Size() <= 0)
					{
						continue;
					}
					// The _H bath variants are left out of this list, and TYPE_FACILITY_LIST adds
					// them under their base bath model.
					if (chipModel.id_ == AppData.CHIP_BATH_FEMALE_H || chipModel.id_ == AppData.CHIP_BATH_MALE_H)
					{
						continue;
					}
					v.AddElement(new java.lang.JInteger(i));
				}
				if (v.Size() > 0)
				{
					// The -1 entry is added only when the list is not empty, and the sort starts
					// at 1 so it stays first.
					v.InsertElementAt(new java.lang.JInteger(- 1), 0);
				}
				list1_ = apdat_.IntegerVectorToIntAry(v);
				for (int i = 1; i < list1_.Length - 1; i++)
				{
					for (int j = list1_.Length - 1; j > i; j--)
					{
						int beforeSort = apdat_.chipModels_[list1_[j - 1]].sort_;
						int afterSort = apdat_.chipModels_[list1_[j]].sort_;
						if (beforeSort > afterSort)
						{
							int ch = list1_[j];
							list1_[j] = list1_[j - 1];
							list1_[j - 1] = ch;
						}
					}
				}
			}
			else if (type_ == TYPE_FACILITY_LIST)
			{
				ary1_ = new Vector();
				// With no model chosen, every visitable, buildable building is listed. Otherwise
				// only the placed instances of chipModel_ are listed, plus the matching _H
				// variants for the male or female bath.
				if (chipModel_ == null)
				{
					for (int i = 0; i < apdat_.map_.buildings_.Size(); i++)
					{
						Building build = (Building) apdat_.map_.buildings_.ElementAt(i);
						if (build.Check(ChipModel.FLAG_VISIT) && build.Check(ChipModel.FLAG_BUILD_ENABLE))
						{
							ary1_.AddElement(build);
						}
					}
				}
				else
				{
					for (int i = 0; i < apdat_.map_.modelTable_[chipModel_.id_].Size(); i++)
					{
						ary1_.AddElement(apdat_.map_.modelTable_[chipModel_.id_].ElementAt(i));
					}
					Vector v2 = null;
					if (chipModel_.id_ == AppData.CHIP_BATH_MALE)
					{
						v2 = apdat_.map_.modelTable_[AppData.CHIP_BATH_MALE_H];
					}
					if (chipModel_.id_ == AppData.CHIP_BATH_FEMALE)
					{
						v2 = apdat_.map_.modelTable_[AppData.CHIP_BATH_FEMALE_H];
					}
					if (v2 != null)
					{
						for (int i = 0; i < v2.Size(); i++)
						{
							ary1_.AddElement(v2.ElementAt(i));
						}
					}
				}
				for (int i = 0; i < ary1_.Size() - 1; i++)
				{
					for (int j = ary1_.Size() - 1; j > i; j--)
					{
						Building build1 = (Building) ary1_.ElementAt(j - 1);
						Building build2 = (Building) ary1_.ElementAt(j);
						// A swap happens when the earlier building has a lower mood_, so the list
						// ends in descending mood.
						if (build1.mood_ < build2.mood_)
						{
							Object o = ary1_.ElementAt(j);
							ary1_.SetElementAt(ary1_.ElementAt(j - 1), j);
							ary1_.SetElementAt(o, j - 1);
						}
					}
				}
			}
			else if (type_ == TYPE_LODGING_GROUP_LIST)
			{
				int[] count = new int[apdat_.characters_.Length];
				for (int i = 0; i < apdat_.humans_.Size(); i++)
				{
					Human human = (Human) apdat_.humans_.ElementAt(i);
					// Only customers who lead their group (groupParent_ is null), stay at least
					// one day and have a home_ are counted, once per character.
					if (human.type_ != Human.TYPE_CUSTOMER || human.groupParent_ != null || human.lodgingDaysMax_ <= 0 || human.home_ == null)
					{
						continue;
					}
					count[human.characterIndex_]++;
				}
				v = new Vector();
				for (int i = 0; i < count.Length; i++)
				{
					if (count[i] > 0)
					{
						v.AddElement(new java.lang.JInteger(i));
					}
				}
				list1_ = apdat_.IntegerVectorToIntAry(v);
				for (int i = 0; i < list1_.Length - 1; i++)
				{
					for (int j = list1_.Length - 1; j > i; j--)
					{
						Character chara_before = apdat_.characters_[list1_[j - 1]];
						Character chara_after = apdat_.characters_[list1_[j]];
						bool swap = false;
						// Special characters move behind the others, which keep their order. Among
						// special characters the order is gender ascending, then age ascending.
						if (chara_before.Check(Character.FLAG_SPECIAL) && ! chara_after.Check(Character.FLAG_SPECIAL))
						{
							swap = true;
						}
						if (chara_before.Check(Character.FLAG_SPECIAL) && chara_after.Check(Character.FLAG_SPECIAL))
						{
							if (chara_before.gender_ > chara_after.gender_)
							{
								swap = true;
							}
							if (chara_before.gender_ == chara_after.gender_ && chara_before.age_ > chara_after.age_)
							{
								swap = true;
							}
						}
						if (swap)
						{
							int chara_idx = list1_[j];
							list1_[j] = list1_[j - 1];
							list1_[j - 1] = chara_idx;
						}
					}
				}
				// list2_[i] is the group count for the character in list1_[i].
				list2_ = new int[list1_.Length];
				for (int i = 0; i < list1_.Length; i++)
				{
					list2_[i] = count[list1_[i]];
				}
			}
			else if (type_ == TYPE_LODGING_LIST)
			{
				v = new Vector();
				for (int i = 0; i < apdat_.humans_.Size(); i++)
				{
					Human human = (Human) apdat_.humans_.ElementAt(i);
					// This uses the same lodging filter as the group list, narrowed to chara_.id_,
					// so chara_ must be set.
					if (human.type_ != Human.TYPE_CUSTOMER || human.groupParent_ != null || human.lodgingDaysMax_ <= 0 || human.home_ == null || human.characterIndex_ != chara_.id_)
					{
						continue;
					}
					v.AddElement(new java.lang.JInteger(i));
				}
				list1_ = apdat_.IntegerVectorToIntAry(v);
			}
			else if (type_ == TYPE_MOOD_TOP10)
			{
				v = new Vector();
				for (int i = 0; i < apdat_.map_.buildings_.Size(); i++)
				{
					Building building = (Building) apdat_.map_.buildings_.ElementAt(i);
					// The check uses the building's model from GetModel(true).
					ChipModel chipModel = building.GetModel(true);
					if (! chipModel.Check(ChipModel.FLAG_BUILD_ENABLE))
					{
						continue;
					}
					if (! chipModel.Check(ChipModel.FLAG_VISIT))
					{
						continue;
					}
					v.AddElement(new java.lang.JInteger(i));
				}
				int[] buildings = apdat_.IntegerVectorToIntAry(v);
				for (int i = 0; i < buildings.Length - 1; i++)
				{
					for (int j = buildings.Length - 1; j > i; j--)
					{
						Building build1 = (Building) apdat_.map_.buildings_.ElementAt(buildings[j - 1]);
						Building build2 = (Building) apdat_.map_.buildings_.ElementAt(buildings[j]);
						if (build1.mood_ < build2.mood_)
						{
							int idx2 = buildings[j];
							buildings[j] = buildings[j - 1];
							buildings[j - 1] = idx2;
						}
					}
				}
				// At most ten buildings with the highest mood_ are kept, so fourteen candidates
				// give ten and four give four.
				list1_ = new int[AppData.ClampMax(buildings.Length, 10)];
				for (int i = 0; i < list1_.Length; i++)
				{
					list1_[i] = buildings[i];
				}
			}
			else if (type_ == TYPE_DICTIONARY)
			{
				// A list1_ passed in beforehand is kept. Otherwise it is built from the found
				// combinations.
				if (list1_ == null)
				{
					for (int i = 0; i < apdat_.combinationData_.Length; i++)
					{
						if (apdat_.combinationData_[i].state_ == CombinationData.STATE_FINDED)
						{
							v.AddElement(new java.lang.JInteger(i));
						}
					}
					list1_ = apdat_.IntegerVectorToIntAry(v);
				}
				list2_ = new int[apdat_.combinationData_.Length];
				value2_ = value1_;
				// frame_ starts at value1_ times DICTIONARY_SPEED instead of the 0 set at the top,
				// and value2_ starts equal to value1_.
				frame_ = value1_ * DICTIONARY_SPEED;
			}
			else if (type_ == TYPE_SORT_MENU)
			{
				AddMenu(MENU_SORT_POPULARITY, MENUSTATE_ENABLE);
				AddMenu(MENU_SORT_MOOD, MENUSTATE_ENABLE);
				AddMenu(MENU_SORT_CHARGE, MENUSTATE_ENABLE);
				AddMenu(MENU_SORT_VISITOR, MENUSTATE_ENABLE);
				AddMenu(MENU_SORT_PROFIT, MENUSTATE_ENABLE);
				x_ = 0;
				// The menu is placed near the bottom of the screen. With a game height of 300 and
				// five entries, y_ = 300 - 128 - 14 = 158.
				y_ = view_.GetGameHeight() - (menus_.Length * 25 + 3) - 14;
				list2_ = new int[5];
			}
			
			return true;
		}
	}
}
