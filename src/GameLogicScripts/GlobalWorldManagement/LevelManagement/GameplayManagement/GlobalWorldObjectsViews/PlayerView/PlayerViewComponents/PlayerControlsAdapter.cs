/*
 * Turns input from a gamepad, an on-screen movement joystick, PC keyboard controls and UI widget
 * events into runs of a fixed set of player command objects. The constructor builds every command
 * once, binding the movement ones to the player's movement controller. It also builds the joystick
 * and keyboard control handlers and points them back at this adapter. Input only starts to flow
 * once ConnectToControlsInput attaches those handlers to the InputManager and subscribes to three
 * UI event types, and DisconnectFromControlsInput reverses both steps. Different sources share the
 * same command instances, so a jump from the A button, a UI click or OnJumpClicked all run one
 * JumpCommand.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.InputManagement;
using CoreScripts.InputManagement.ConcreteInputControllers;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents
{
   /// <summary>
   /// Implements one adapter interface per input source, so the joystick, the keyboard controls,
   /// the gamepad and the UI broadcaster can each call back into this single object.
   /// </summary>
   public class PlayerControlsAdapter : IGamePadCommandsAdapter, IScreenMovementJoystickCommandsAdapter, IUiEventSubscriber, IPcFpsControlsAdapter
   {
      private ScreenMovementJoystick                      _screenMovementJoystick;
      private PcFpsControls                               _fpsControls;
      private OpenInventoryCommand                        _openInventoryCommand;
      private OpenCraftCommand                            _openCraftCommand;
      private OpenEquipmentCommand                        _openEquipmentCommand;
      private OpenShopCommand                             _openShopCommand;
      private GetItemFromGroundCommand                    _getItemFromGroundCommand;
      private StartAttackCommand                          _startAttackCommand;
      private StopAttackCommand                           _stopAttackCommand;
      private StartUseCommand                             _startUseCommand;
      private StopUseCommand                              _stopUseCommand;
      private OpenQuickInventoryCommand                   _openQuickInventoryCommand;
      private RotateItemTemplateCommand                   _rotateItemTemplateCommand;
      private RotateItemTemplateByAngleCommand            _rotateItemTemplateByAngleCommand;
      private CancelPlaceTemplateCommand                  _cancelPlaceTemplateCommand;
      private JumpCommand                                 _jumpCommand;
      private MoveCommand                                 _moveCommand;
      private RotateCommand                               _rotateCommand;
      private RotateConstantCommand                       _rotateConstantCommand;
      private RunCommand                                  _runCommand;
      private StopRunCommand                              _stopRunCommand;
      
      /// <summary>
      /// The view controller is read once, to fetch its movement controller, and is not stored
      /// afterwards.
      /// </summary>
      public PlayerControlsAdapter(PlayerViewController playerViewController)
      {
         _openInventoryCommand = new OpenInventoryCommand();
         _openCraftCommand = new OpenCraftCommand();
         _openEquipmentCommand = new OpenEquipmentCommand();
         _openShopCommand = new OpenShopCommand();
         _getItemFromGroundCommand = new GetItemFromGroundCommand();
         _startAttackCommand = new StartAttackCommand();
         _stopAttackCommand = new StopAttackCommand();
         _startUseCommand = new StartUseCommand();
         _stopUseCommand = new StopUseCommand();
         _openQuickInventoryCommand = new OpenQuickInventoryCommand();
         _rotateItemTemplateCommand = new RotateItemTemplateCommand();
         _rotateItemTemplateByAngleCommand = new RotateItemTemplateByAngleCommand();
         _cancelPlaceTemplateCommand = new CancelPlaceTemplateCommand();
         // All six movement commands hold this same controller reference, while the UI-style
         // commands above are built with no arguments.
         PlayerMovementController playerMovementController = playerViewController.PlayerMovementController;
         _jumpCommand = new JumpCommand(playerMovementController);
         _moveCommand = new MoveCommand(playerMovementController);
         _rotateCommand = new RotateCommand(playerMovementController);
         _rotateConstantCommand = new RotateConstantCommand(playerMovementController);
         _runCommand = new RunCommand(playerMovementController);
         _stopRunCommand = new StopRunCommand(playerMovementController);

         _screenMovementJoystick = new ScreenMovementJoystick();
         // This only tells the joystick which adapter to call; the joystick gets no touches until
         // ConnectToControlsInput hands it to the touch screen input.
         _screenMovementJoystick.ConnectToScreenMovementJoystick(this);

         _fpsControls = new PcFpsControls();
         _fpsControls.ConnectToFpsControls(this);
      }

      /// <summary>
      /// Meant to be paired with DisconnectFromControlsInput, which detaches the same two handlers
      /// and removes the same three UI subscriptions.
      /// </summary>
      public void ConnectToControlsInput()
      {
         InputManager.Instance.GetTouchScreenInput().ConnectToTouchScreen(_screenMovementJoystick);
         InputManager.Instance.GetKeyboardInput().ConnectToKeyboard(_fpsControls);
         
         UiEventsBroadcaster.Instance.Subscribe(UiEventType.UiButtonClicked, this);
         UiEventsBroadcaster.Instance.Subscribe(UiEventType.UiButtonPressed, this);
         UiEventsBroadcaster.Instance.Subscribe(UiEventType.UiTouchWidgetDrag, this);
      }

      public void DisconnectFromControlsInput()
      {
         // Passing null through the same connect methods is how the handlers are detached here.
         InputManager.Instance.GetTouchScreenInput().ConnectToTouchScreen(null);
         InputManager.Instance.GetKeyboardInput().ConnectToKeyboard(null);
         
         UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.UiButtonClicked, this);
         UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.UiButtonPressed, this);
         UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.UiTouchWidgetDrag, this);
      }

      /// <summary>
      /// Stick axis data goes straight into the shared move command, the same one the screen
      /// joystick and keyboard feed.
      /// </summary>
      public void OnLeftStickValueChanged(GamepadStickInfo stickInfo)
      {
         _moveCommand.Run(stickInfo.AxisData);
      }

      /// <summary>
      /// The gamepad's right stick uses the constant-rotation command, while the screen joystick's
      /// right input uses the plain rotate command.
      /// </summary>
      public void OnRightStickValueChanged(GamepadStickInfo stickInfo)
      {
         _rotateConstantCommand.Run(stickInfo.AxisData);
      }

      /// <summary>
      /// Only the press edge is acted on and the release is ignored, so one press gives at most one
      /// jump.
      /// </summary>
      public void OnAButtonPressed(bool pressed)
      {
         if (pressed)
         {
            _jumpCommand.Run(null);
         }
      }

      /// <summary>
      /// Running lasts while B is held: a press starts it and a release stops it. X and Y below
      /// follow the same start and stop pattern.
      /// </summary>
      public void OnBButtonPressed(bool pressed)
      {
         if (pressed)
         {
            _runCommand.Run(null);
         }
         else
         {
            _stopRunCommand.Run(null);
         }
      }

      public void OnXButtonPressed(bool pressed)
      {
         if (pressed)
         {
            _startUseCommand.Run(null);
         }
         else
         {
            _stopUseCommand.Run(null);
         }
      }

      public void OnYButtonPressed(bool pressed)
      {
         if (pressed)
         {
            _startAttackCommand.Run(null);
         }
         else
         {
            _stopAttackCommand.Run(null);
         }
      }

      /// <summary>
      /// The left half of the screen joystick drives the same move command as the gamepad's left
      /// stick.
      /// </summary>
      public void OnJoystickLeftInputChanged(Vector2 joystickInput)
      {
         _moveCommand.Run(joystickInput);
      }

      public void OnJoystickRightInputChanged(Vector2 joystickInput)
      {
         _rotateCommand.Run(joystickInput);
      }
      
      /// <summary>
      /// Dispatches first on the event type and then on an exact, case-sensitive name match. Names
      /// that match no branch are dropped without any effect.
      /// </summary>
      public void ReceiveUiEvent(UiEventBase baseMessage)
      {
         if (baseMessage.MessageType == UiEventType.UiButtonClicked)
         {
            if (baseMessage.MessageName == "JumpButtonClicked")
            {
               _jumpCommand.Run(null);
            }
            else if (baseMessage.MessageName == "ShopButtonClicked")
            {
               _openShopCommand.Run(null);
            }
            else if (baseMessage.MessageName == "CraftButtonClicked")
            {
               _openCraftCommand.Run(null);
            }
            else if (baseMessage.MessageName == "InventoryButtonClicked")
            {
               _openInventoryCommand.Run(null);
            }
            else if (baseMessage.MessageName == "EquipmentButtonClicked")
            {
               _openEquipmentCommand.Run(null);
            }
            else if (baseMessage.MessageName == "GetItemFromGroundClicked")
            {
               _getItemFromGroundCommand.Run(null);
            }
            else if (baseMessage.MessageName == "QuickSlotClicked")
            {
               // The slot clicks do not go through a command object. They publish a message with
               // no payload on the inventory topic for whatever listens there.
               EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, "UseQuickSlotItem", null));
            }
            else if (baseMessage.MessageName == "PrimaryItemSlotClicked")
            {
               EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, "UsePrimarySlotItem", null));
            }
            else if (baseMessage.MessageName == "SecondaryItemSlotClicked")
            {
               EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, "UseSecondarySlotItem", null));
            }
            else if (baseMessage.MessageName == "QuickInventoryButtonClicked")
            {
               _openQuickInventoryCommand.Run(null);
            }
            else if (baseMessage.MessageName == "RotateToRightButtonClicked")
            {
               // The boolean gives the direction: true rotates to the right and false to the left,
               // using the same command instance.
               _rotateItemTemplateCommand.Run(true);
            }
            else if (baseMessage.MessageName == "RotateToLeftButtonClicked")
            {
               _rotateItemTemplateCommand.Run(false);
            }
            else if (baseMessage.MessageName == "CancelPlaceButtonClicked")
            {
               _cancelPlaceTemplateCommand.Run(null);
            }
         }
         else if (baseMessage.MessageType == UiEventType.UiButtonPressed)
         {
            if (baseMessage.MessageName == "UseButtonPressed")
            {
               // The press state comes from the message's Pressed flag. True starts using and
               // false stops it, matching the X button and UseState.
               UiButtonPressedMessage message = baseMessage as UiButtonPressedMessage;
               if (message.Pressed)
               {
                  _startUseCommand.Run(null);
               }
               else
               {
                  _stopUseCommand.Run(null);
               }
            }
            else if (baseMessage.MessageName == "AttackButtonPressed")
            {
               // The attack button follows the same pattern, so holding the on-screen button
               // attacks until it is released.
               UiButtonPressedMessage message = baseMessage as UiButtonPressedMessage;
               if (message.Pressed)
               {
                  _startAttackCommand.Run(null);
               }
               else
               {
                  _stopAttackCommand.Run(null);
               }
            }
         }
         else if (baseMessage.MessageType == UiEventType.UiTouchWidgetDrag &&
            (baseMessage.MessageName == "RotateItemTemplateByAngle"))
         {
            // The drag's CustomData is passed to the command as it is, without checks or
            // conversion here.
            _rotateItemTemplateByAngleCommand.Run(baseMessage.CustomData);
         }
      }

      /// <summary>
      /// Called by the PC keyboard controls with the current direction. It shares the move command
      /// with the stick and joystick inputs.
      /// </summary>
      public void UpdateMovement(Vector2 moveDirection)
      {
         _moveCommand.Run(moveDirection);
      }

      /// <summary>
      /// Keyboard run input maps true to start running and false to stop, like the B button.
      /// </summary>
      public void RunState(bool runState)
      {
         if (runState)
         {
            _runCommand.Run(null);
         }
         else
         {
            _stopRunCommand.Run(null);
         }
      }

      /// <summary>
      /// Keyboard attack state uses the same start and stop commands as the Y button and the
      /// on-screen attack button.
      /// </summary>
      public void AttackState(bool attackState)
      {
         if (attackState)
         {
            _startAttackCommand.Run(null);
         }
         else
         {
            _stopAttackCommand.Run(null);
         }
      }

      /// <summary>
      /// Keyboard use state shares its commands with the X button and the on-screen use button.
      /// </summary>
      public void UseState(bool useState)
      {
         if (useState)
         {
            _startUseCommand.Run(null);
         }
         else
         {
            _stopUseCommand.Run(null);
         }
      }

      /// <summary>
      /// Each call jumps once, with no press or release state, like a jump button click in
      /// ReceiveUiEvent.
      /// </summary>
      public void OnJumpClicked()
      {
         _jumpCommand.Run(null);
      }
   }
}
